/*
 * Declares the operation that deletes the selected certificates on behalf of an owning view model
 * and reports success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificate.Management
{
    public interface ICertificateService
    {
        Task<bool> DeleteCertificatesAsync(IViewModelBase owner, IReadOnlyList<CertificateViewModel> selectedCertificates);
    }
}
