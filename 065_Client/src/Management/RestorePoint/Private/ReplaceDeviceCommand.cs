/*
 * Implements the replace-device command. Execute checks that the device cache holds at least two
 * devices, runs the replace wizard over a fresh WizardState, and on confirmation starts the
 * replacement behind a progress dialog. CanExecute is true while any server connection reports
 * Connected. CanExecuteChanged is raised from the reconnection service's state-change event, which
 * the command listens to only while it has subscribers. Execute returns without awaiting the
 * replacement, so the caller continues while the progress dialog runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Reconnection;
using Client.Management.RestorePoint.ReplaceWizard;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.Private
{
    internal class ReplaceDeviceCommand : IReplaceDeviceCommand
    {
        private readonly IViewModelBase owner;
        private readonly IViewService viewService;
        private readonly IDeviceCache deviceCache;
        private readonly IReplaceDeviceService replaceDeviceService;
        private readonly IProgressService progressService;
        private readonly IServerInformationService serverInformationService;
        private readonly IReconnectionService reconnectionService;
        private readonly Func<WizardState, IReplaceDeviceWizardDialogViewModel> replaceDialogViewModelProvider;

        /// <summary>
        /// Handlers registered through CanExecuteChanged; duplicates are kept, so a handler added
        /// twice is invoked twice per state change.
        /// </summary>
        private readonly IList<EventHandler> canExecuteChangedHandlers = new List<EventHandler>();

        public ReplaceDeviceCommand(
            IViewModelBase owner,
            IViewService viewService,
            IDeviceCache deviceCache,
            IReplaceDeviceService replaceDeviceService,
            IProgressService progressService,
            IServerInformationService serverInformationService,
            IReconnectionService reconnectionService,
            Func<WizardState, IReplaceDeviceWizardDialogViewModel> replaceDialogViewModelProvider)
        {
            this.owner = owner;
            this.viewService = viewService;
            this.deviceCache = deviceCache;
            this.replaceDeviceService = replaceDeviceService;
            this.progressService = progressService;
            this.replaceDialogViewModelProvider = replaceDialogViewModelProvider;
            this.serverInformationService = serverInformationService;
            this.reconnectionService = reconnectionService;
        }

        /// <summary>
        /// Custom accessors route subscriptions through AddEventHandler and RemoveEventHandler, so
        /// the reconnection event is hooked only while this list is non-empty.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => AddEventHandler(value);
            remove => RemoveEventHandler(value);
        }

        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            Log.Info("ControlEvent - Replace device");
            // A replacement needs a source and a target device; with zero or one cached device the
            // user gets an information box and nothing else happens.
            if (deviceCache.Devices.Count < 2)
            {
                viewService.ShowMessageBox(
                    owner,
                    Resources.ReplaceDevice_NeedTwoDevices,
                    Resources.ReplaceDevice_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);

                return;
            }

            // The wizard view model writes the user's choices into this state object, which is
            // read back below once the dialog closes.
            var wizardState = new WizardState();
            var replaceDialogViewModel = replaceDialogViewModelProvider(wizardState);
            var dialogResult = viewService.ShowDialog<ReplaceDeviceWizardDialog>(owner, replaceDialogViewModel);
            // ShowDialog yields a nullable bool; only an explicit true proceeds, while false or
            // null ends the command.
            if (dialogResult == true)
            {
                // Only the ids of the selected items are passed on; the returned task is not
                // awaited here but handed to FailOnFaulted.
                ReplaceDeviceAsync(
                    wizardState.TargetDevice,
                    wizardState.SelectedRestorePointId,
                    wizardState.ActivatedPlugins,
                    wizardState.SelectedRestorePointItems.Select(item => item.Id).ToList()).FailOnFaulted();
            }
        }

        /// <summary>
        /// Reads live connection states on each call; e.g. one Connected server among several
        /// disconnected ones is enough to enable the command.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return serverInformationService.GetAllConnectionStates().Values
                .Any(state => state == ServerConnectionState.Connected);
        }

        private Task ReplaceDeviceAsync(
            ManageableDeviceDto newDevice,
            RestorePointIdDto restorePointId,
            IEnumerable<RestorePointItemTypeDto> typesToRestore,
            IList<RestorePointItemIdDto> itemsToRestore)
        {
            // Combines the target device's server id with its device id into the id form the
            // replace service takes.
            var deviceId = new IdDto(newDevice.ServerId, newDevice.Id.Value);
            return progressService.ShowProgressAsync(
                owner,
                (model, ct) =>
                {
                    model.Title = Resources.ReplaceDevice_Title;
                    model.Message = Resources.ReplaceDevice_Replacing;
                    // Any exception from the service call is shown to the user with the
                    // replace-failed message.
                    model.AddErrorMessage<Exception>(Resources.ReplaceDevice_Failed);

                    // The progress dialog's cancellation token is forwarded, and typesToRestore is
                    // materialized into a list because the service takes an IList.
                    return replaceDeviceService.ReplaceDeviceAsync(
                        deviceId,
                        restorePointId,
                        typesToRestore.ToList(),
                        itemsToRestore,
                        ct);
                });
        }

        /// <summary>
        /// The first subscriber hooks the reconnection event; later ones only join the list, so the
        /// service holds a single subscription however many handlers exist.
        /// </summary>
        private void AddEventHandler(EventHandler canExecuteChangedHandler)
        {
            if (!canExecuteChangedHandlers.Any())
            {
                reconnectionService.AnyReconnectionStateChanged += HandleConnectionStateChanged;
            }

            canExecuteChangedHandlers.Add(canExecuteChangedHandler);
        }

        /// <summary>
        /// After the last handler leaves, the reconnection event is unhooked, so the service no
        /// longer references this command.
        /// </summary>
        private void RemoveEventHandler(EventHandler canExecuteChangedHandler)
        {
            canExecuteChangedHandlers.Remove(canExecuteChangedHandler);
            if (!canExecuteChangedHandlers.Any())
            {
                reconnectionService.AnyReconnectionStateChanged -= HandleConnectionStateChanged;
            }
        }

        /// <summary>
        /// Any reconnection state change is reported as a possible CanExecute change, with this
        /// command as sender; no state is compared first.
        /// </summary>
        private void HandleConnectionStateChanged(object sender, EventArgs e)
        {
            foreach (var handler in canExecuteChangedHandlers)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
