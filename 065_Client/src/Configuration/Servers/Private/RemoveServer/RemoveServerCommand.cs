using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Client.Common.Telemetering;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using Resources = Client.Properties.Resources;

namespace Client.Configuration.Servers.Private.RemoveServer
{
    /// <summary>
    /// Command to remove a server.
    /// </summary>
    internal class RemoveServerCommand : IRemoveServerCommand
    {
        #region Private Variables

        /// <summary>
        /// The servers.
        /// </summary>
        private readonly Func<IEnumerable<ServerViewModel>> selectedServers;

        /// <summary>
        /// The progress service.
        /// </summary>
        private readonly IProgressService progressService;

        /// <summary>
        /// The view service to use for creating views.
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        /// The owner of any actions done in this command.
        /// </summary>
        private readonly IViewModelBase owner;

        /// <summary>
        /// The device cache
        /// </summary>
        private readonly IDeviceCache deviceCache;

        /// <summary>
        /// The facade for handling servers
        /// </summary>
        private readonly IServerManagementFacade serverManagementFacade;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveServerCommand"/> class.
        /// </summary>
        public RemoveServerCommand(IViewService viewService, IServerManagementFacade serverManagementFacade, IProgressService progressService, IDeviceCache deviceCache, ServerCommandParameters parameters)
        {
            this.viewService = viewService;
            this.serverManagementFacade = serverManagementFacade;
            this.progressService = progressService;
            this.deviceCache = deviceCache;
            owner = parameters.Owner;
            selectedServers = parameters.Servers;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // WPF raises RequerySuggested on focus and input changes, so CanExecute runs often and
            // re-reads the current selection each time.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Handles the remove server click.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Remove Server clicked");

            // The selection is copied once, so the primary-server check, the confirmation text and
            // the removal all use the same servers even if the selection changes meanwhile.
            var serversToRemove = selectedServers().ToList();

            // A selection holding a primary server is refused as a whole, so none of the selected
            // servers is removed.
            if (!CanRemove(serversToRemove))
            {
                return;
            }

            var shouldProceedRemove = ConfirmRemove(serversToRemove);

            if (!shouldProceedRemove)
            {
                return;
            }

            // Not awaited: Execute returns while the removal is still running, and faults are left
            // to FailOnFaulted.
            RemoveServerAsync(serversToRemove).FailOnFaulted();
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // An empty selection disables the command; the primary-server rule is checked only
            // when it runs.
            return selectedServers().Any();
        }

        private bool CanRemove(IEnumerable<ServerViewModel> serversToRemove)
        {
            if (serversToRemove.Any(server => server.IsPrimaryServer))
            {
                viewService.ShowMessageBoxWithTelemetry(
                    owner,
                    Resources.RemoveServerCommand_CanNotRemovePrimaryServer,
                        Resources.RemoveServerCommand_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk,
                    UserInteractionTelemetryResources.CannotRemovePrimaryServer);

                return false;
            }

            return true;
        }

        private bool ConfirmRemove(List<ServerViewModel> serversToRemove)
        {
            // Exactly one server gets a message naming it; two or more get a message with the
            // count, for example 3.
            var titleText = serversToRemove.Count == 1
                ? Resources.RemoveServerCommand_Confirm_Single.FormatUI(selectedServers().First().Name)
                : Resources.RemoveServerCommand_Confirm_Multi.FormatUI(serversToRemove.Count);
            
            var messageBoxResult = viewService.ShowMessageBoxWithTelemetry(
                owner,
                titleText,
                Resources.RemoveServerCommand_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Exclamation,
                UserInteractionTelemetryResources.RemoveSelectedServers);

            // Closing the box or answering No both cancel the removal.
            return messageBoxResult == MessageBoxResult.Yes;
        }

        private Task RemoveServerAsync(List<ServerViewModel> serversToRemove)
        {
            // Deferred LINQ query: the ids are only read when RemoveAsync enumerates them inside
            // the progress callback.
            var serverIdList = serversToRemove.Select(server => server.Id);

            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                Progress,
                UserInteractionTelemetryResources.RemoveSelectedServers);

            Task Progress(IProgressViewModel model, CancellationToken ct)
            {
                model.Title = Resources.RemoveServerCommand_Title;
                model.Message = Resources.RemoveServerCommand_Description;
                // Registered against the base Exception type before the removal starts, so it is
                // in place for whatever the removal throws.
                model.AddErrorMessage<Exception>(Resources.RemoveServerCommand_Failed);

                return RemoveAsync(serverIdList, ct);
            }
        }

        private async Task RemoveAsync(IEnumerable<ServerId> serverIdList, CancellationToken ct)
        {
            var serverIds = serverIdList.Convert(s => new ServerIdDto(s)).ToList();
            await serverManagementFacade.RemoveServersAsync(serverIds, ct);
            // Started without awaiting, so the progress dialog closes once the servers are
            // removed, without waiting for the device cache refresh.
            TryUpdateDeviceCacheAsync().FailOnFaulted();

        }

        /// <summary>
        /// Only a CommunicationException is logged and swallowed; any other exception faults the
        /// returned task.
        /// </summary>
        private async Task TryUpdateDeviceCacheAsync()
        {
            //Update the device list async so the fux user does not see it
            try
            {
                await deviceCache.UpdateAsync();
            }
            catch (CommunicationException communicationException)
            {
                Log.Warn("Update of device cache failed: {0}", communicationException);
                return;
            }
        }
    }
}
