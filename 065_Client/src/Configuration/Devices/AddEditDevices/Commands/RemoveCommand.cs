/*
 * Removes the selected devices from their servers after the user confirms. Only devices that have
 * server contact and are in normal mode are removed, and CanExecute uses the same test to enable
 * the command. Before removing, it lists the selected devices that are unreachable or in
 * maintenance through the invalid-device service. It then asks a Yes/No question whose text
 * depends on whether the owner's selected tag node belongs to the device tags. The removal runs
 * under a progress dialog. A single message reports any failures, and the optional handler
 * receives the ids of the devices that were removed successfully.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    public class RemoveCommand : CommandBase



    {
        readonly IDeviceFacade deviceFacade;
        readonly IProgressService progressService;
        readonly IInvalidDeviceService invalidDeviceService;
        readonly Func<IEnumerable<DeviceViewModel>> selectedDevices;
        /// <summary>
        /// Optional and possibly null. When set, it is called once per removal with the ids of the
        /// devices that were removed successfully.
        /// </summary>
        readonly RemovedDevicesHandler removedDevicesHandler;

        /// <summary>
        /// The removed-devices handler defaults to null, so callers that don't need the successful
        /// ids can leave it out.
        /// </summary>
        public RemoveCommand(
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices, RemovedDevicesHandler removedDevicesHandler = null) :
            this(
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<IDeviceFacade>(),
                ServiceLocator.Get<IProgressService>(),
                ServiceLocator.Get<IInvalidDeviceService>(),
                owner,
                selectedDevices, removedDevicesHandler)
        {
        }

        public RemoveCommand(
            IViewService viewService,
            IDeviceFacade deviceFacade,
            IProgressService progressService,
            IInvalidDeviceService invalidDeviceService,
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices, RemovedDevicesHandler removedDevicesHandler) : base(viewService, owner)
        {
            Parameter.RequiresNotNull(selectedDevices);
            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.invalidDeviceService = invalidDeviceService;
            this.selectedDevices = selectedDevices;
            this.removedDevicesHandler = removedDevicesHandler;
        }


        public override bool CanExecute(object parameter)
        {

            // This test must stay the same as the filter in ExecuteAsync, or the command could be
            // enabled with nothing to remove.
            return selectedDevices().Any(d => d.NetworkStatus != NetworkStatus.NoContactWithServer && d.MaintenanceStatus == MaintenanceStatus.InNormalMode);
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            Log.Info("ControlEvent - Remove devices.");

            // For example, a selection with one device without contact, one in maintenance and one
            // in normal mode removes only the third. The first two appear in the invalid-device
            // list.
            var devices = selectedDevices()
                .Where(device => device.NetworkStatus != NetworkStatus.NoContactWithServer && device.MaintenanceStatus == MaintenanceStatus.InNormalMode)
                .ToList();

            // The checks short-circuit in order. The invalid-device list only appears if something
            // can be removed, and the warning only appears if that list returns true. The full
            // selection is passed there, not the filtered list.
            if (devices.Any() && ShowInvalidDevicesIfAny(selectedDevices()) && ShowWarning())
            {
                await RemoveDevicesAsync(devices);
            }
        }

        private bool IsCustomTagSelected()
        {
            CameraManagementControlViewModel cameraManagementControlViewModel = Owner as CameraManagementControlViewModel;
            // If Owner is not a CameraManagementControlViewModel, or no node is selected, the
            // null-conditional chain yields null. Comparing with true turns that into false.
            return cameraManagementControlViewModel?.TagsViewModel.SelectedNode?.Node.IsPartOfDeviceTags == true;
        }

        private bool ShowWarning()
        {
            string message = Resources.RemoveCommand_Warning;
            string title = Resources.Devices_Remove_Title;

            // When a device-tag node is selected, only the message text changes; the title is the
            // same in both cases. Regex.Unescape turns escape sequences in the resource text into
            // real characters.
            if (this.IsCustomTagSelected())
            {
                message = Regex.Unescape(Resources.RemoveCommand_Warning_Untag);
                title = Resources.Devices_Remove_Title;
            }

            // Only Yes continues; any other answer cancels the removal.
            return ViewService.ShowMessageBox(Owner, message, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes;
        }

        async Task RemoveDevicesAsync(IEnumerable<DeviceViewModel> devices)
        {
            // The lambda sets the progress dialog's texts and its error message for exceptions,
            // then starts the removal with the dialog's cancellation token.
            IEnumerable<RemoveDeviceResultDto> result = await progressService.ShowProgressAsync(
                Owner,
                (model, ct) =>
                {
                    model.Title = Resources.Devices_Remove_Title;
                    model.Message = Resources.Devices_Remove;
                    model.AddErrorMessage<Exception>(Resources.Devices_Remove_Failed);
                    model.RethrowExceptions = true;

                    IEnumerable<IdDto> idDtos = devices.Convert(d => d.DeviceId);
                    return deviceFacade.RemoveDevicesAsync(idDtos, ct);
                }).WhereCompleted();

            // When the result is null, no failure message is shown and the handler is not called.
            if (result == null)
            {
                return;
            }

            HandleRemoveResults(result);
        }

        private void HandleRemoveResults(IEnumerable<RemoveDeviceResultDto> allResults)
        {
            // One message covers any number of failures. The handler still runs afterwards with
            // the successful ids.
            if (allResults.Any(result => result.Result != DeviceOperationResult.Success))
            {
                ViewService.ShowMessageBox(Owner, Resources.Devices_Remove_Failed, Resources.Devices_Remove_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            if (removedDevicesHandler != null)
            {
                // The handler is called even when nothing succeeded; it then receives an empty
                // sequence.
                removedDevicesHandler.Invoke(GetSuccessfulIdDtos(allResults));
            }
        }

        private static IEnumerable<IdDto> GetSuccessfulIdDtos(IEnumerable<RemoveDeviceResultDto> results)
        {
            // Ids are rebuilt from each result's ServerId and Entity.Id, not taken from the view
            // models. The query is lazy and runs when the handler enumerates it.
            return results
                .Where(result => result.Result == DeviceOperationResult.Success)
                .Select(result => new IdDto(result.ServerId, result.Entity.Id));
        }


        /// <summary>
        /// Shows the invalid devices if any.
        /// </summary>
        /// <param name="selectedDevices">Selected devices</param>
        /// <returns>returns false in case where no devices are selected. Otherwise returns the result of the invalid devices service.</returns>
        bool ShowInvalidDevicesIfAny(IEnumerable<DeviceViewModel> selectedDevices)
        {
            // An empty selection returns false and stops the removal. ExecuteAsync only gets here
            // after its filtered list proved non-empty.
            if (selectedDevices != null && !selectedDevices.Any())
            {
                return false;
            }
            var unreachableOrMaintenanceDevices = selectedDevices.Where(device => device.NetworkStatus == NetworkStatus.NoContactWithServer || device.MaintenanceStatus == MaintenanceStatus.InMaintenance).ToList();
            // The projection is lazy, so the InvalidDeviceViewModel objects are created when the
            // service enumerates them.
            var invalidDevices = unreachableOrMaintenanceDevices.Select((invalidDevice) =>
                                    new InvalidDeviceViewModel(
                                        invalidDevice.DisplayAddress,
                                        invalidDevice.MacAddress,
                                        GetErrorMessage(invalidDevice)));
            // The list of unreachable or maintenance devices is shown with a cancel choice. The
            // service's return value decides whether the removal continues.
            return invalidDeviceService.ShowInvalidDevices(Owner,
                                                           invalidDevices, isCancelable: true);
        }

        private static string GetErrorMessage(DeviceViewModel invalidDevice)
        {
            // When a device both lacks contact and is in maintenance, the no-contact text wins.
            // Null is returned only for devices that meet neither condition, and none of those
            // reach this method.
            if (invalidDevice.NetworkStatus == NetworkStatus.NoContactWithServer)
            {
                return Resources.Device_StatusDescription_NoContactWithServer;
            }
            if (invalidDevice.MaintenanceStatus == MaintenanceStatus.InMaintenance)
            {
                return Resources.Device_ExtendedStatusDescription_InMaintenance;
            }
            return null;
        }
    }
}
