/*
 * Answers whether the HTTPS settings show the common name setting.
 */
namespace Client.Management.Certificates.GlobalSettings.Https;

public interface ICertificateHttpsViewModelParameters
{
    bool IsCommonNameSettingVisible();
}
