/*
 * Removes a user from the selected devices. The selection is filtered down to devices that pass
 * the invalid-device service's user-management check, the rest are reported, and the remaining
 * devices go to the device-password remove-user command.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.DevicePassword;
using WindowsClientApi.Common;
using System.Collections.Generic;
using System.Linq;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    internal class RemoveUserCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;

        public RemoveUserCommand(IViewService viewService, IGeneralUserSettings generalUserSettings, IDeviceFilterService filterService, DeviceSelectionCommandParameters deviceSelectionParameters, IInvalidDeviceService invalidDeviceService)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(filterService, nameof(filterService));

            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // SupportsUserManagement is passed as the test the filter applies; every selected
            // device that the filter does not return becomes invalid.
            var okDevices = filterService.GetOkVapixDevices(SelectedDevices, invalidDeviceService.SupportsUserManagement);
            var invalidDevices = SelectedDevices.Except(okDevices);

            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, okDevices.Any()))
            {
                return;
            }

            if (okDevices.Any())
            {
                // This runs only when at least one device passed, so the inner command never
                // receives an empty set from here.
                RemoveUser(okDevices.Select(deviceViewModel => deviceViewModel.Device));
            }
        }

        private void RemoveUser(IEnumerable<WindowsClientApi.DeviceHandling.Devices.ManageableDeviceDto> devices)
        {
            // Ids come through a delegate, so each IdDto pairing a device's server with its
            // Id.Value is built only when the inner command calls it, and again on every call.
            var action = new Client.Management.DevicePassword.RemoveUserCommand(Owner, () => devices.Select(device => new IdDto(device.ServerId, device.Id.Value)), null);
            action.Execute(null);
        }
    }
}
