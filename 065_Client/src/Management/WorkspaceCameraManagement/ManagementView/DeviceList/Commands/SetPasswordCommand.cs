/*
 * Sets a device password on the selected devices. The selection is narrowed to devices passing the
 * invalid-device service's user-management check, the others are shown to the user, and the rest
 * go to the device-password set-password command.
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
    internal class SetPasswordCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;

        public SetPasswordCommand(IViewService viewService, IGeneralUserSettings generalUserSettings, IDeviceFilterService filterService, DeviceSelectionCommandParameters deviceSelectionParameters, IInvalidDeviceService invalidDeviceService)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(filterService, nameof(filterService));

            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // The filter applies SupportsUserManagement to the selection; anything it does not
            // return lands in invalidDevices.
            var okDevices = filterService.GetOkVapixDevices(SelectedDevices, invalidDeviceService.SupportsUserManagement);
            var invalidDevices = SelectedDevices.Except(okDevices);

            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, okDevices.Any()))
            {
                return;
            }

            // When every device fails the check, nothing follows the invalid-device notice.
            if (okDevices.Any())
            {
                SetPassword(okDevices.Select(deviceViewModel => deviceViewModel.Device));
            }
        }

        private void SetPassword(IEnumerable<WindowsClientApi.DeviceHandling.Devices.ManageableDeviceDto> devices)
        {
            // The id delegate is evaluated lazily by the inner command, building an IdDto from
            // each device's server and Id.Value whenever it is called.
            var action = new Client.Management.DevicePassword.SetPasswordCommand(Owner, () => devices.Select(device => new IdDto(device.ServerId, device.Id.Value)), null);
            action.Execute(null);
        }
    }
}
