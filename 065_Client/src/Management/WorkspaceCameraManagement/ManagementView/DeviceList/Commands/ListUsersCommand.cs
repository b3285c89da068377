/*
 * Handles the device list's list-users action in the same way as adding a user. Execute logs
 * telemetry, keeps the selected devices the filter service accepts under the user-management
 * check, lets the invalid-device service report the others and possibly cancel, and then opens the
 * device-password list-users command for the accepted devices' ids.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Management.DevicePassword;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    internal class ListUsersCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;

        public ListUsersCommand(IViewService viewService, IGeneralUserSettings generalUserSettings, IDeviceFilterService filterService, DeviceSelectionCommandParameters deviceSelectionParameters, IInvalidDeviceService invalidDeviceService)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            // invalidDeviceService is not checked, so a null value surfaces only when Execute
            // calls it.
            Parameter.RequiresNotNull(filterService);

            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            var validDevices = filterService.GetOkVapixDevices(SelectedDevices, invalidDeviceService.SupportsUserManagement);
            // A second read of the selection through the delegate; the rejects are the devices
            // from that read that the filter did not return.
            var invalidDevices = SelectedDevices.Except(validDevices);

            // A false result from the dialog stops the command before anything is listed.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, validDevices.Any()))
            {
                return;
            }

            // Skips the listing when nothing passed the filter, even if the dialog let the command
            // go on.
            if (validDevices.Any())
            {
                ListUsers(validDevices.Select(deviceViewModel => deviceViewModel.Device));
            }
        }

        private void ListUsers(IEnumerable<ManageableDeviceDto> devices)
        {
            // The id projection is deferred in a lambda and runs only when the device-password
            // command requests the ids.
            DevicePassword.ListUsersCommand listUsersMenuItem = new DevicePassword.ListUsersCommand(Owner, () => devices.Select(device => new IdDto(device.ServerId, device.Id.Value)));
            listUsersMenuItem.Execute(null);
        }
    }
}
