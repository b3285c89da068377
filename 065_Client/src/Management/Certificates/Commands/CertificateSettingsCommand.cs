/*
 * Fetches the certificate settings of the currently selected server and shows them in a modal
 * dialog built by the injected factory. The ICommand entry point Execute starts ExecuteAsync and
 * passes its task to FailOnFaulted without awaiting it. ExecuteAsync is public, so callers can
 * also await the whole fetch-and-show sequence directly. The owner view model is passed both to
 * the remote call and as owner of the dialog.
 */
namespace Client.Management.Certificates.Commands
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using GlobalSettings.Certificate;
    using WindowsClientApi.DeviceHandling.Certificates;

    public class CertificateSettingsCommand : ICommand
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IViewService viewService;
        private readonly Func<CertificateSettingsDto, CertificateSettingsDialogViewModel> certificateSettingsViewModelProvider;
        private readonly IViewModelBase owner;

        public CertificateSettingsCommand(IServerSelectionService serverSelectionService,
        ICertificateManagementRemoteService certificateManagementRemoteService,
        IViewService viewService,
        IViewModelBase owner,
        Func<CertificateSettingsDto, CertificateSettingsDialogViewModel> certificateSettingsViewModelProvider)
        {
            this.certificateSettingsViewModelProvider = certificateSettingsViewModelProvider;
            this.serverSelectionService = serverSelectionService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.viewService = viewService;
            this.owner = owner;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute( object parameter )
        {
            // Always enabled; no server or selection state is checked here.
            return true;
        }

        public void Execute( object parameter )
        {
            ExecuteAsync().FailOnFaulted();
        }

        public async Task ExecuteAsync()
        {
            // The selected server id is read at run time, not captured at construction.
            var settings = await certificateManagementRemoteService.GetCertificateSettingsAsync( owner, serverSelectionService.SelectedServerId );
            // When the server returns no settings the command simply stops and no dialog appears.
            if (settings == null)
            {
                return;
            }

            var dialogViewModel = certificateSettingsViewModelProvider( settings );
            viewService.ShowDialog<CertificateSettingsDialog>( owner, dialogViewModel );
        }
    }
}
