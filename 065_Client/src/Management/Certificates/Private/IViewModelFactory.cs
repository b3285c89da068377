/*
 * Turns one DeviceCertificateDto into an Inventory.CertificateViewModel; each implementer decides
 * how the view model is built.
 */
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private
{
    public interface IViewModelFactory
    {
        Inventory.CertificateViewModel CreateCertificateViewModel(DeviceCertificateDto certificateDto);
    }
}
