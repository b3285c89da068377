/*
 * Retrieves the Dot1X settings of the currently selected server and, if any come back, shows them
 * in a modal dialog whose view model the injected factory builds from them. Execute starts the
 * private ExecuteAsync and passes its task to FailOnFaulted without awaiting it. The owner view
 * model is used both for the remote call and as dialog owner.
 */
namespace Client.Management.Certificates.Commands
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using GlobalSettings.Dot1X;
    using WindowsClientApi.DeviceHandling.Certificates;

    public class OpenDot1XSettingsDialogCommand : ICommand
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IViewService viewService;
        private readonly Func<Dot1XSettingsDto, Dot1XSettingsDialogViewModel> dot1XSettingsViewModelProvider;
        private readonly IViewModelBase owner;

        public OpenDot1XSettingsDialogCommand(IServerSelectionService serverSelectionService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            IViewService viewService,
            Func<Dot1XSettingsDto, Dot1XSettingsDialogViewModel> dot1XSettingsViewModelProvider,
            IViewModelBase owner)
        {
            this.serverSelectionService = serverSelectionService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.viewService = viewService;
            this.dot1XSettingsViewModelProvider = dot1XSettingsViewModelProvider;
            this.owner = owner;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // No enabling condition: the command can always run.
            return true;
        }

        public void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        /// <summary>
        /// Private, so Execute is the only way in, and callers cannot await the sequence.
        /// </summary>
        private async Task ExecuteAsync()
        {
            // The selected server id is looked up when the command runs.
            var settings = await certificateManagementRemoteService.GetDot1XSettingsAsync( owner, serverSelectionService.SelectedServerId );
            // A null result ends the command silently.
            if (settings == null)
            {
                return;
            }

            var dialogViewModel = dot1XSettingsViewModelProvider(settings);
            viewService.ShowDialog<Dot1XSettingsDialog>(owner, dialogViewModel);
        }
    }
}
