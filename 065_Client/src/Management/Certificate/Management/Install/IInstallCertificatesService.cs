/*
 * Declares certificate installation on behalf of an owning view model: matching and installing
 * device certificates asynchronously, and installing a single CA certificate.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificate.Management.Install
{
    public interface IInstallCertificatesService
    {
        Task MatchAndInstallDeviceCertificatesAsync(IViewModelBase owner, IEnumerable<CertificateViewModel> certificates);
        void InstallCACertificate(IViewModelBase owner, CertificateViewModel certificate);
    }
}
