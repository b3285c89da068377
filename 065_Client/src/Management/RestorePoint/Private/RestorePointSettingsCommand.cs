/*
 * Opens the restore point settings dialog for the selected server and saves what the user accepts.
 * Execute starts an async flow that reads the current configuration and builds the dialog view
 * model from it through the provider delegate. It then shows the dialog modally, and on a true
 * result writes a new configuration, built from the dialog's values, back to the same server.
 */
namespace Client.Management.RestorePoint.Private
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
    using Client.Properties;

    public class RestorePointSettingsCommand : IRestorePointSettingsCommand
    {
        private readonly IViewModelBase owner;
        private readonly IViewService viewService;
        private readonly RestorePointSettingsDialogViewModelProvider restorePointSettingsDialogViewModelProvider;
        private readonly IRestorePointConfigurationService restorePointConfigurationService;
        private readonly IServerSelectionService serverSelectionService;

        public RestorePointSettingsCommand(IViewService viewService, RestorePointSettingsDialogViewModelProvider dialogViewModelProvider, IRestorePointConfigurationService restorePointConfigurationService, IServerSelectionService serverSelectionService, IViewModelBase owner)
        {
            this.viewService = viewService;
            this.restorePointSettingsDialogViewModelProvider = dialogViewModelProvider;
            this.restorePointConfigurationService = restorePointConfigurationService;
            this.serverSelectionService = serverSelectionService;
            this.owner = owner;
        }

        #region Implementation of ICommand
        /// <summary>
        /// Forwards to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own
        /// requery events; CanExecute always returns true here anyway.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
        #endregion

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Open the Restore Point Settings dialog");

            // The task is not awaited: Execute returns at once while the flow continues
            // asynchronously, with FailOnFaulted attached to the returned task.
            ExecuteInternalAsync().FailOnFaulted();
        }

        private async Task ExecuteInternalAsync()
        {
            // Captured once, so the read and the later write target the same server even if the
            // selection changes while the dialog is open.
            ServerId selectedServerId = this.serverSelectionService.SelectedServerId;
            RestorePointConfigurationDto currentConfiguration = await this.restorePointConfigurationService.GetRestorePointConfigurationAsync(this.owner, selectedServerId);
            // A null configuration ends the flow without showing the dialog.
            if (currentConfiguration == null)
            {
                return;
            }

            IRestorePointSettingsDialogViewModel dialog = this.restorePointSettingsDialogViewModelProvider(selectedServerId, currentConfiguration);
            bool? dialogResult = this.viewService.ShowDialog<RestorePointSettingsDialog>(this.owner, dialog);
            // Both a null and a false result count as cancel, and nothing is written.
            if (dialogResult ?? false)
            {
                // The count is parsed from the dialog's text with the current culture, the same
                // culture the dialog formatted it with; text that is not an integer makes
                // int.Parse throw. For example, "25" with automatic points enabled becomes a
                // configuration of (server, true, 25).
                RestorePointConfigurationDto newConfiguration = new RestorePointConfigurationDto((Guid)selectedServerId, dialog.IsAutomaticRestorePointsEnabled, int.Parse(dialog.MaxNumberOfAutomaticRestorePoints, CultureInfo.CurrentCulture));
                await this.restorePointConfigurationService.SetRestorePointConfigurationAsync(this.owner, newConfiguration);
            }
        }
    }
}
