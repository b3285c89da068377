/*
 * Provides HTTPS view model parameters whose common-name setting always reports as hidden.
 */
namespace Client.Management.Certificates.GlobalSettings.Https.Private.Acs
{
    public class AcsCertificateHttpsViewModelParameters : ICertificateHttpsViewModelParameters
    {
        public bool IsCommonNameSettingVisible()
        {
            return false;
        }
    }
}
