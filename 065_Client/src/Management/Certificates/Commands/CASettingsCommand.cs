/*
 * Loads the CA security settings of the currently selected server and, when the server returns
 * any, opens them in a modal dialog. Execute starts ExecuteAsync and hands the resulting task to
 * FailOnFaulted instead of awaiting it, so Execute returns before the remote call completes. The
 * injected factory builds the dialog view model from the fetched settings. The owner view model
 * serves both as context for the remote call and as owner of the dialog.
 */
namespace Client.Management.Certificates.Commands
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using GlobalSettings.CA;
    using WindowsClientApi.DeviceHandling.Certificates;

    public class CASettingsCommand : ICommand
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IViewService viewService;
        private readonly Func<SecuritySettingsDto, CASettingsDialogViewModel> securitySettingsViewModelProvider;
        private readonly IViewModelBase owner;

        public CASettingsCommand(IServerSelectionService serverSelectionService,
        ICertificateManagementRemoteService certificateManagementRemoteService,
        IViewService viewService,
        IViewModelBase owner,
        Func<SecuritySettingsDto, CASettingsDialogViewModel> securitySettingsViewModelProvider)
        {
            this.securitySettingsViewModelProvider = securitySettingsViewModelProvider;
            this.serverSelectionService = serverSelectionService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.viewService = viewService;
            this.owner = owner;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // The command is always enabled, whatever server is selected.
            return true;
        }

        public void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        public async Task ExecuteAsync()
        {
            // The server id is read each time the command runs, so a later run targets whichever
            // server is selected then.
            var settings = await certificateManagementRemoteService.GetSecuritySettingsAsync( owner, serverSelectionService.SelectedServerId );
            // A null result ends the command without a dialog or any message.
            if (settings == null)
            {
                return;
            }

            var dialogViewModel = securitySettingsViewModelProvider(settings);
            viewService.ShowDialog<CASettingsDialog>(owner, dialogViewModel);
        }
    }
}
