using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Inventory;

/// <summary>
/// The view model for the certificate details in the CA store.
/// </summary>
public class CertificateDetailsViewModel : ViewModelBase
{
    /// <summary>
    /// Creates an instance of the constructor.
    /// </summary>
    public CertificateDetailsViewModel(CertificateDetailsDto details)
    {
        // Field and Value are copied once from the DTO, and their private setters mean nothing
        // outside this class changes them.
        this.Field = details.Field;
        this.Value = details.Value;
    }

    public string Field
    {
        get => base.Get<string>();
        private set => base.Set(value);
    }

    public string Value
    {
        get => base.Get<string>();
        private set => base.Set(value);
    }
}
