/*
 * Lets the user edit a selection of auxiliary devices in a dialog and then saves the changes
 * through the device facade under a progress display. The selection and the known device names are
 * read through delegates when the command runs. Saving either adds or edits the devices, depending
 * on whether the first one has an Id. The outcome is split into successful and failed results, and
 * each non-empty group is raised as its own event. When showInvalidDevices is set, the failed
 * results are also shown in a separate dialog.
 */
namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Common;
    using Client.Properties;

    using WindowsClientApi.DeviceHandling.Devices;

    public class AddEditAuxDeviceCommand : AuxCommandBase
    {
        private readonly IDeviceFacade deviceFacade;

        private readonly IProgressService progressService;

        /// <summary>
        /// Evaluated anew on every CanExecute and ExecuteAsync call, so it always reflects the
        /// owner's current selection.
        /// </summary>
        private readonly Func<IEnumerable<AuxDeviceViewModel>> selectedDevices;

        private readonly bool showInvalidDevices;

        /// <summary>
        /// May be null, in which case the dialog gets an empty name list.
        /// </summary>
        private readonly Func<IEnumerable<string>> existingNames;

        /// <summary>
        /// Resolves the view service, device facade and progress service from the ServiceLocator
        /// and passes them to the full constructor.
        /// </summary>
        public AddEditAuxDeviceCommand(IViewModelBase owner, Func<IEnumerable<AuxDeviceViewModel>> selectedDevices, bool showInvalidDevices, Func<IEnumerable<string>> existingNames)
            : this(ServiceLocator.Get<IViewService>(), owner, ServiceLocator.Get<IDeviceFacade>(), ServiceLocator.Get<IProgressService>(), selectedDevices, showInvalidDevices, existingNames)
        {
        }

        public AddEditAuxDeviceCommand(IViewService viewService, IViewModelBase owner, IDeviceFacade deviceFacade, IProgressService progressService, Func<IEnumerable<AuxDeviceViewModel>> selectedDevices, bool showInvalidDevices, Func<IEnumerable<string>> existingNames)
            : base(viewService, owner)
        {
            Parameter.RequiresNotNull(selectedDevices, nameof(selectedDevices));

            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.selectedDevices = selectedDevices;
            this.showInvalidDevices = showInvalidDevices;
            this.existingNames = existingNames;
        }

        public event EventHandler<AuxDevicesOperationResultEventArgs> SuccessfulResults;

        public event EventHandler<AuxDevicesOperationResultEventArgs> FailedResults;

        public override bool CanExecute(object parameter)
        {
            // An empty selection disables the command.
            return this.selectedDevices().Any();
        }

        public override void Execute(object parameter)
        {
            // Runs the asynchronous work without awaiting it, so Execute returns before the dialog
            // closes.
            this.ExecuteAsync().FailOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Edit aux devices.");

            // Collects the model objects behind the selected view models.
            var selectedEntities = this.selectedDevices().Select(selectedDevice => selectedDevice.AuxDevice).ToList();

            var existingDeviceNames = new List<string>();
            if (this.existingNames != null)
            {
                existingDeviceNames.AddRange(this.existingNames());
            }

            // The Select is lazy, so Clone runs only when the dialog view model enumerates the
            // sequence, and the dialog receives the clones rather than the selected entities.
            var devices = selectedEntities.Select(device => device.Clone());
            var editedDevices = this.OpenEditDevicesDialog(devices, existingDeviceNames);

            // Null means the dialog was cancelled, so nothing is saved.
            if (editedDevices != null)
            {
                await this.UpdateDevicesAsync(editedDevices, existingDeviceNames);
            }
        }

        protected virtual void OnSuccessfulResults(AuxDevicesOperationResultEventArgs e)
        {
            this.RaiseEvent(this.SuccessfulResults, e);
        }

        protected virtual void OnFailedResults(AuxDevicesOperationResultEventArgs e)
        {
            this.RaiseEvent(this.FailedResults, e);
        }

        private IEnumerable<AuxDevice> OpenEditDevicesDialog(IEnumerable<AuxDevice> auxDevices, IEnumerable<string> deviceNames)
        {
            var auxDevicesViewModel = new AuxDeviceDialogViewModel(AddOrEditMode.Edit, auxDevices, this.ViewService, deviceNames);
            var result = this.ViewService.ShowDialog<AuxDeviceDialog>(this.Owner, auxDevicesViewModel);

            // A null dialog result, such as closing the window without confirming, counts the same
            // as false.
            if (result.GetValueOrDefault() == false)
            {
                return null;
            }

            // Returns the devices as the dialog view model holds them after editing.
            return auxDevicesViewModel.AuxDevices;
        }

        /// <summary>
        /// Throws if auxDevices is empty, because First() is used to pick between adding and
        /// editing.
        /// </summary>
        private async Task UpdateDevicesAsync(IEnumerable<AuxDevice> auxDevices, IEnumerable<string> existingDeviceNames)
        {
            Parameter.RequiresNotNull(auxDevices, nameof(auxDevices));

            var allResults = await this.progressService.ShowProgressAsync(this.Owner, async (IProgressViewModel model, CancellationToken ct) =>
            {
                model.Title = Resources.AuxiliaryDevices_Update_Title;
                model.Message = Resources.AuxiliaryDevices_Update;
                // Registers a message for the progress view to show when the work throws.
                model.AddErrorMessage<Exception>(Resources.AuxiliaryDevices_Update_Failed);

                // If the first device doesn't have an id it must be an add job
                if (auxDevices.First().Id.HasValue == false)
                {
                    // Devices are added with RequiredSecurityMode.None.
                    var addAuxDeviceRequestDto = Converter.ToAddAuxDeviceRequestsDto(auxDevices, RequiredSecurityMode.None);
                    var results = await this.deviceFacade.AddAuxDevicesAsync(addAuxDeviceRequestDto, ct);
                    return Converter.ToAuxDeviceOperationResults(results);
                }

                var editAuxDeviceRequestDto = Converter.ToEditAuxDeviceRequestDtos(auxDevices);
                var editResults = await this.deviceFacade.EditAuxDevicesAsync(editAuxDeviceRequestDto, ct);
                return Converter.ToAuxDeviceOperationResults(editResults);
            });

            // A null result from the progress service ends the run with no events and no
            // invalid-results dialog.
            if (allResults == null)
            {
                return;
            }

            this.HandleAddOrUpdateResults(allResults, existingDeviceNames);
        }

        private void HandleAddOrUpdateResults(IEnumerable<AuxDeviceOperationResult> allResults, IEnumerable<string> existingDeviceNames)
        {
            // Both queries are lazy and are evaluated again by Any, by the event handlers and by
            // ShowInvalidIfNeeded.
            var successResults = allResults.Where(result => result.IsSuccessful);
            if (successResults.Any())
            {
                this.OnSuccessfulResults(new AuxDevicesOperationResultEventArgs(successResults));
            }

            var failedResults = allResults.Where(result => !result.IsSuccessful);
            if (failedResults.Any())
            {
                // Resets ids before raising the event, so handlers see failed new devices with a
                // null Id, and a later retry takes the add path.
                failedResults.ToList().ForEach(ResetIdAndVersionIfZero);
                this.OnFailedResults(new AuxDevicesOperationResultEventArgs(failedResults));
            }

            if (this.showInvalidDevices)
            {
                this.ShowInvalidIfNeeded(allResults, existingDeviceNames);
            }
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Example: a failed add that comes back with Id 0 and DeviceVersion 0 ends with both
        /// values null. A result where only one of the two is 0 keeps both values unchanged.
        /// </summary>
        private static void ResetIdAndVersionIfZero(AuxDeviceOperationResult result)
        {
            if (result.AuxDevice.Id == 0 && result.AuxDevice.DeviceVersion == 0)
            {
                result.AuxDevice.Id = null;
                result.AuxDevice.DeviceVersion = null;
            }
        }
    }
}
