/*
 * Opens the edit dialog for a set of configurable devices, sends any confirmed changes to the
 * server behind a progress dialog, and splits the outcome into SuccessfulResults and FailedResults
 * events. Unlike EditCredentialsCommand it takes device DTOs directly rather than fetching them
 * first. It also reuses the static conversion helpers of UpdateConfigurableDevicesCommand without
 * inheriting from it. The invalid-device display after an update runs only when the constructor's
 * showInvalidDevices flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using IDeviceFacade = WindowsClientApi.DeviceHandling.Devices.IDeviceFacade;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    /// <summary>
    /// Command to edit devices
    /// </summary>
    public class EditDeviceCommand : CommandBase
    {
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;
        private readonly Func<IEnumerable<ConfigurableDeviceDto>> selectedDevices;
        /// <summary>
        /// When false, HandleUpdateResults still raises the events but does not call
        /// ShowInvalidIfNeeded.
        /// </summary>
        private readonly bool showInvalidDevices;

        /// <summary>
        /// Creates the device configuration command with default services.
        /// </summary>
        public EditDeviceCommand(
            IViewModelBase owner,
            Func<IEnumerable<ConfigurableDeviceDto>> selectedDevices,
            bool showInvalidDevices)
            : this(
                ServiceLocator.Get<IViewService>(),
                owner,
                ServiceLocator.Get<IDeviceFacade>(),
                ServiceLocator.Get<IProgressService>(),
                selectedDevices,
                showInvalidDevices)
        {
        }

        /// <summary>
        /// Creates the device configuration command.
        /// </summary>
        public EditDeviceCommand(
            IViewService viewService,
            IViewModelBase owner,
            IDeviceFacade deviceFacade,
            IProgressService progressService,
            Func<IEnumerable<ConfigurableDeviceDto>> selectedDevices,
            bool showInvalidDevices)
            : base(viewService, owner)
        {
            Parameter.RequiresNotNull(selectedDevices, nameof(selectedDevices));
            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.selectedDevices = selectedDevices;
            this.showInvalidDevices = showInvalidDevices;
        }
        /// <summary>Event raised when updating (any) devices is successful</summary>
        public event EventHandler<DevicesOperationResultEventArgs> SuccessfulResults;
        /// <summary>Event raised when updating (any) devices fails</summary>
        public event EventHandler<DevicesOperationResultEventArgs> FailedResults;

        /// <summary> Determines whether the command can execute in its current state. </summary>
        public override bool CanExecute(object parameter)
        {
            // Enabled whenever the selection supplier yields at least one device; no filtering by
            // network status happens here.
            return this.selectedDevices().Any();
        }

        /// <summary> Defines the method to be called when the command is invoked. </summary>
        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        /// <summary> Defines the method to be called when the command is invoked. </summary>
        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Edit devices.");
            // The selection is copied to a list once, so the dialog works on a fixed set even if
            // the supplier would return something else later.
            var devices = this.selectedDevices().ToList();

            var selectedDevices = this.OpenEditDevicesDialog(devices);
            // A null from the dialog means it was not confirmed, and nothing is sent to the
            // server.
            if (selectedDevices != null)
            {
                await this.UpdateDevicesAsync(selectedDevices);
            }
        }

        /// <summary>Raises the <see cref="SuccessfulResults"/> event.</summary>
        protected virtual void OnSuccessfulResults(DevicesOperationResultEventArgs e)
        {
            this.RaiseEvent(SuccessfulResults, e);
        }

        /// <summary>Raises the <see cref="FailedResults"/> event.</summary>
        protected virtual void OnFailedResults(DevicesOperationResultEventArgs e)
        {
            this.RaiseEvent(FailedResults, e);
        }

        private IEnumerable<ConfigurableDeviceDto> OpenEditDevicesDialog(IEnumerable<ConfigurableDeviceDto> devices)
        {
            var viewModel = new DeviceDialogViewModel(AddOrEditMode.Edit, devices);

            bool? wasOk = this.ViewService.ShowDialog<DeviceDialog>(this.Owner, viewModel);
            // Returns the view model's device list, which carries the user's edits, only when the
            // dialog result is true; false and null both give null.
            return wasOk == true ? viewModel.Devices : null;
        }

        private async Task UpdateDevicesAsync(IEnumerable<ConfigurableDeviceDto> devices)
        {
            // The lambda runs under the progress dialog. It fills in the dialog's title, message
            // and error text, converts the devices to edit requests and passes the dialog's
            // cancellation token to EditDevicesAsync.
            var editResults = await this.progressService.ShowProgressAsync(
                this.Owner,
                (model, ct) =>
                    {
                        model.Title = Resources.Devices_Update_Title;
                        model.Message = Resources.Devices_Update;
                        model.AddErrorMessage<Exception>(Resources.Devices_Update_Failed);
                        model.RethrowExceptions = true;

                        var requests = UpdateConfigurableDevicesCommand.ToEditDeviceRequestDtos(devices);
                        return this.deviceFacade.EditDevicesAsync(requests, ct);
                    }).WhereCompleted();

            // Each edit result is rebuilt into a device result whose IsSuccessful is true only for
            // DeviceOperationResult.Succeeded.
            var allResults = UpdateConfigurableDevicesCommand.ToDeviceOperationResultDtos(editResults);
            this.HandleUpdateResults(allResults);
        }

        private void HandleUpdateResults(IEnumerable<DeviceOperationResultDto> allResults)
        {
            // Both events may fire for one update. For example, with five results of which three
            // succeeded, SuccessfulResults gets three and FailedResults gets two; an empty result
            // set raises neither.
            var succeededResults = allResults.Where(result => result.IsSuccessful);
            if (succeededResults.Any())
            {
                this.OnSuccessfulResults(new DevicesOperationResultEventArgs(succeededResults));
            }

            var failedResults = allResults.Where(result => !result.IsSuccessful);
            if (failedResults.Any())
            {
                // The reset runs on every failed result before FailedResults is raised.
                failedResults.ToList().ForEach(ResetIdAndVersionIfZero);
                this.OnFailedResults(new DevicesOperationResultEventArgs(failedResults));
            }

            if (showInvalidDevices)
            {
                this.ShowInvalidIfNeeded(allResults);
            }
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // With no subscribers the handler is null and raising the event does nothing.
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Resets the id and version of the device to null when both are zero.
        /// </summary>
        private static void ResetIdAndVersionIfZero(DeviceOperationResultDto result)
        {
            // Only the pair 0/0 is cleared: Id 0 with Version 0 becomes null and null, while Id 0
            // with Version 3 stays as it is.
            if (result.Device.Id == 0 && result.Device.Version == 0)
            {
                result.Device.Id = null;
                result.Device.Version = null;
            }
        }
    }
}
