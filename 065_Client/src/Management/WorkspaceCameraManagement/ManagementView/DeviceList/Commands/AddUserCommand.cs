/*
 * Handles the device list's add-user action. Execute logs telemetry, splits the current selection
 * into devices the filter service accepts under the user-management check and the rest, and lets
 * the invalid-device service show the rejects and decide whether to go on. The accepted devices
 * then go, as server and device ids, to the device-password add-user command, which does the
 * actual work.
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
    internal class AddUserCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;

        public AddUserCommand(IViewService viewService, IGeneralUserSettings generalUserSettings, IDeviceFilterService filterService, DeviceSelectionCommandParameters deviceSelectionParameters, IInvalidDeviceService invalidDeviceService)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            // Only filterService is checked here; a null invalidDeviceService is not caught until
            // Execute uses it.
            Parameter.RequiresNotNull(filterService);

            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            var validDevices = filterService.GetOkVapixDevices(SelectedDevices, invalidDeviceService.SupportsUserManagement);
            // SelectedDevices calls the selection delegate again, so the rejects are the devices
            // from this second read that the filter did not return.
            var invalidDevices = SelectedDevices.Except(validDevices);

            // The service is told whether any accepted device remains; a false return cancels the
            // whole command.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, validDevices.Any()))
            {
                return;
            }

            // Covers the case where the dialog allowed going on but nothing passed the filter.
            if (validDevices.Any())
            {
                AddUser(validDevices.Select(deviceViewModel => deviceViewModel.Device));
            }
        }

        private void AddUser(IEnumerable<ManageableDeviceDto> devices)
        {
            // The ids are built inside a lambda, so the projection runs only when the
            // device-password command asks for them.
            DevicePassword.AddUserCommand addUserMenuItem = new DevicePassword.AddUserCommand(Owner, () => devices.Select(device => new IdDto(device.ServerId, device.Id.Value)), null);
            // The filter keeps only VAPIX devices: not ONVIF.
            addUserMenuItem.Execute(false);
        }
    }
}
