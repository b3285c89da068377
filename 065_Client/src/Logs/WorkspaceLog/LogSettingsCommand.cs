/*
 * Fetches the current server's log settings under a progress window, then opens the log settings
 * dialog modally. The server id is read through a delegate when the command runs, so it follows
 * whichever server is current at click time. Execute starts the async work and returns without
 * waiting for it. CanExecute always returns true, and CanExecuteChanged forwards to WPF's
 * CommandManager.RequerySuggested.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using WindowsClientApi.Common.LogHandling.Dtos;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Logs.WorkspaceLog.Private;
using Client.Logs.WorkspaceLog.Private.UI;
using Client.Properties;

namespace Client.Logs.WorkspaceLog
{
    public class LogSettingsCommand : ICommand
    {
        private readonly Window owner;
        private readonly Func<ServerId> serverId;
        private readonly IServerInformationService serverInformationService;
        private readonly IDeleteLogInterval deleteLogInterval;

        /// <summary>
        /// Resolves both services from the service locator and passes them to the other
        /// constructor.
        /// </summary>
        public LogSettingsCommand(Window owner, Func<ServerId> serverId)
            : this(owner, serverId, ServiceLocator.Get<IServerInformationService>(), ServiceLocator.Get<IDeleteLogInterval>())
        {
        }

        public LogSettingsCommand(Window owner, Func<ServerId> serverId, IServerInformationService serverInformationService, IDeleteLogInterval deleteLogInterval)
        {
            owner.RequiresNotNull(nameof(owner));
            serverId.RequiresNotNull(nameof(serverId));
            serverInformationService.RequiresNotNull(nameof(serverInformationService));
            deleteLogInterval.RequiresNotNull(nameof(deleteLogInterval));

            this.owner = owner;
            this.serverId = serverId;
            this.serverInformationService = serverInformationService;
            this.deleteLogInterval = deleteLogInterval;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            // The returned task is not awaited, so Execute returns before the settings are
            // fetched.
            ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            Log.Info("ControlEvent - Log settings clicked");
            // The delegate is called again for the server name and for the dialog. If the current
            // server changes during the fetch, these calls can see different ids.
            var logSettings = await deleteLogInterval.GetAsync(owner, serverId());
            // Name is null when no information is found for the server, and the dialog then gets a
            // null ServerName.
            var serverName = serverInformationService.TryGetServerInformation(serverId())?.Name;
            // The dialog opens only if settings came back; a null result ends the command without
            // showing any UI.
            if (logSettings != null)
            {
                var logSettingDialog = new LogSettingDialog(serverId())
                {
                    Owner = owner,
                    LogSettings = logSettings,
                    ServerName = serverName
                };
                // ShowDialog blocks until the user closes the dialog.
                logSettingDialog.ShowDialog();
            }
        }
    }
}
