/*
 * Holds the CS certificates to install in a concurrent observable collection, which
 * UpdateCertificates replaces wholesale. On OK it asks the remote service to start a CS install
 * job on the currently selected server. An empty list closes the dialog without contacting the
 * server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

namespace Client.Management.Certificate.Install
{
    public class InstallCSDialogViewModel : DialogViewModelBase
    {
        private readonly IServerSelectionService serverSelectionService;

        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;

        public InstallCSDialogViewModel(
            IServerSelectionService serverSelectionService,
            ICertificateManagementRemoteService certificateManagementRemoteService)
        {
            this.serverSelectionService = serverSelectionService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.Certificates = new ConcurrentObservableCollection<PreInstallCertificateViewModel>();
        }

        public ConcurrentObservableCollection<PreInstallCertificateViewModel> Certificates { get; }

        public void UpdateCertificates(IEnumerable<PreInstallCertificateViewModel> certificates)
        {
            // Clearing first makes repeated calls replace the contents rather than append to them.
            Certificates.Clear();
            foreach (var cert in certificates)
            {
                Certificates.Add(cert);
            }
        }

        protected override async Task<bool> OnOkAsync()
        {
            // An empty list counts as success, so the dialog still closes.
            if (!Certificates.Any())
            {
                return true;
            }

            // The server id is read when OK is pressed, not at construction.
            var serverId = serverSelectionService.SelectedServerId;
            // The dialog's result is the service's result; the live collection and this view model
            // are passed as they are.
            return await certificateManagementRemoteService.StartInstallCSCertificatesJobAsync(serverId, this, Certificates);
        }
    }
}
