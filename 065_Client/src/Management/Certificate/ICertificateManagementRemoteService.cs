/*
 * Asynchronous certificate operations on devices: starting install jobs for CA and other
 * certificates on a given server, starting delete jobs, and reading certificates from a list of
 * devices. Each call takes the view model that hosts the operation. The start methods return a
 * bool, and a flag reports whether an inventory operation is running.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Management.Certificate.Delete;
using Client.Management.Certificate.Install;
using Client.Management.Certificate.Inventory;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;

namespace Client.Management.Certificate
{
    public interface ICertificateManagementRemoteService
    {
        bool IsCertificateInventoryOperationInProgress { get; }

        Task<bool> StartInstallCACertificatesJobAsync(
            ServerId serverId,
            IViewModelBase viewModelHost,
            IList<PreInstallCertificateViewModel> certificates);

        Task<bool> StartInstallCSCertificatesJobAsync(
            ServerId serverId,
            IViewModelBase viewModelHost,
            IList<PreInstallCertificateViewModel> certificates);

        Task<bool> StartDeleteCertificatesJobAsync(
            IViewModelBase viewModelHost,
            IList<DeviceViewModel> devices, 
            IList<Delete.CertificateViewModel> certificates);
        
        /// <summary>
        /// Returns the same Delete.CertificateViewModel type that StartDeleteCertificatesJobAsync
        /// accepts, so its results can be passed on for deletion.
        /// </summary>
        Task<IReadOnlyList<Delete.CertificateViewModel>> GetCertificatesAsync(
            IViewModelBase viewModelHost,
            IList<DeviceViewModel> devices);

        Task<IReadOnlyList<DeviceCertificateViewModel>> GetAllCertificatesAsync(
            IViewModelBase viewModelHost,
            IList<DeviceViewModel> devices);
    }
}
