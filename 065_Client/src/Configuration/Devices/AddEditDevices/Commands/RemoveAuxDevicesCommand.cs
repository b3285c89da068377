namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Handles command <see cref="ICommand"/> to 'remove aux devices'.
    /// </summary>
    public class RemoveAuxDevicesCommand : AuxCommandBase
    {
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;
        private readonly Func<IEnumerable<IdDto>> selectedDevices;
        private readonly RemovedAuxDevicesHandler removedDevicesHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveAuxDevicesCommand"/> class.
        /// </summary>
        /// <param name="owner">The WPF owner.</param>
        /// <param name="selectedDevices">The currently selected devices.</param>
        /// <param name="removedDevicesHandler">The operation to execute when devices have been successfully removed.</param>
        public RemoveAuxDevicesCommand(ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices, RemovedAuxDevicesHandler removedDevicesHandler = null)
            : this(
                ServiceLocator.Get<IDeviceFacade>(),
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<IProgressService>(),
                owner,
                selectedDevices,
                removedDevicesHandler)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveAuxDevicesCommand"/> class.
        /// </summary>
        /// <param name="deviceFacade">A facade to the device services.</param>
        /// <param name="viewService">The view service</param>
        /// <param name="progressService">The progress service.</param>
        /// <param name="owner">The WPF owner.</param>
        /// <param name="selectedDevices">The currently selected devices.</param>
        /// <param name="removedDevicesHandler">The operation to execute when devices have been successfully removed.</param>
        public RemoveAuxDevicesCommand(
            IDeviceFacade deviceFacade,
            IViewService viewService,
            IProgressService progressService,
            ViewModelBase owner,
            Func<IEnumerable<IdDto>> selectedDevices,
            RemovedAuxDevicesHandler removedDevicesHandler)
            : base(viewService, owner)
        {
            Parameter.RequiresNotNull(selectedDevices, nameof(selectedDevices));

            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.selectedDevices = selectedDevices;
            this.removedDevicesHandler = removedDevicesHandler;
        }

        /// <summary>
        /// Whether the command can be executed.
        /// </summary>
        /// <param name="parameter">The parameter which is not used.</param>
        /// <returns><c>True</c> if there are selected devices.</returns>
        public override bool CanExecute(object parameter)
        {
            // Evaluated on every query, so the selection delegate must be cheap; an empty
            // selection disables the command.
            return this.selectedDevices().Any();
        }

        /// <summary>
        /// Removes the selected device(s) by asking the user for confirmation.
        /// </summary>
        /// <param name="parameter">The parameter which is not used.</param>
        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Remove devices.");

            // Declining the confirmation leaves the devices untouched and starts no server call.
            if (!this.ShowWarning())
            {
                return;
            }

            // The selection is read again here, after the dialog closes, so the removed set is
            // whatever is selected at confirmation time.
            this.RemoveDevicesAsync(this.selectedDevices()).FailOnFaulted();
        }

        /// <summary>
        /// True only for an explicit Yes; No or closing the box counts as a refusal.
        /// </summary>
        private bool ShowWarning()
        {
            return this.ViewService.ShowMessageBox(
                this.Owner,
                Properties.Resources.RemoveCommand_Warning,
                Properties.Resources.AuxiliaryDevices_Remove_Title,
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Yes;
        }

        private async Task RemoveDevicesAsync(IEnumerable<IdDto> devices)
        {
            var results = await this.progressService.ShowProgressAsync<IEnumerable<RemoveDeviceResultDto>>(
                                  this.Owner,
                                  (model, ct) =>
                                  {
                                      model.Title = Properties.Resources.AuxiliaryDevices_Remove_Title;
                                      model.Message = Properties.Resources.AuxiliaryDevices_Remove;
                                      model.AddErrorMessage<Exception>(Properties.Resources.AuxiliaryDevices_Remove_Failed);
                                      // With exceptions rethrown, a failed removal faults the task
                                      // and reaches FailOnFaulted rather than being swallowed by
                                      // the progress dialog.
                                      model.RethrowExceptions = true;

                                      return this.deviceFacade.RemoveDevicesAsync(devices, ct);
                                  }).WhereCompleted();

            // A null result means the progress operation did not complete, so no warning is shown
            // and the handler is not called.
            if (results != null)
            {
                var auxDeviceResults = Converter.ToAuxDeviceOperationResults(results);
                this.HandleRemoveResults(auxDeviceResults);
            }
        }

        private void HandleRemoveResults(IEnumerable<AuxDeviceOperationResult> allResults)
        {
            var messages = new List<string>();

            // The message list starts empty and is only passed on to the helper; nothing here
            // reads it afterwards.
            this.ShowInvalidIfNeeded(allResults, messages);

            // The handler is optional; when present it gets only the successful removals, so a
            // partly failed batch still updates the caller for the removed devices.
            if (this.removedDevicesHandler != null)
            {
                this.removedDevicesHandler(GetSuccessfulIdDtos(allResults));
            }
        }

        /// <summary>
        /// Relies on every successful result carrying an aux device with a non-null Id; a
        /// successful result without one throws on Id.Value.
        /// </summary>
        private static IEnumerable<IdDto> GetSuccessfulIdDtos(IEnumerable<AuxDeviceOperationResult> results)
        {
            return results.Where(result => result.IsSuccessful)
                          .Select(result => new IdDto(result.AuxDevice.ServerId, result.AuxDevice.Id.Value));
        }
    }
}
