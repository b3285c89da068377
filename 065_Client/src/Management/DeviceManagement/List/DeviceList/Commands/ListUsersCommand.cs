/*
 * Shows the user lists of the selected devices. Execute keeps the devices the filter service
 * accepts: those of the listed protocol kinds with OK status that pass the user-management check.
 * It passes the rest to the invalid-device dialog. If the user goes on and a valid device remains,
 * it hands their ids to DevicePassword.ListUsersCommand and runs it at once.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.Common.InvalidDevices;
using Client.Management.DevicePassword;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    internal class ListUsersCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;

        public ListUsersCommand(IViewService viewService, IGeneralUserSettings generalUserSettings, IDeviceFilterService filterService, DeviceSelectionCommandParameters deviceSelectionParameters, IInvalidDeviceService invalidDeviceService) : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(filterService, nameof(filterService));
            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
        }

        public override void Execute(object parameter)
        {
            var validDevices = filterService.GetVapixOrVapixWopOrOnvifDevicesWithStatusOK(SelectedDevices, invalidDeviceService.SupportsUserManagement);
            var invalidDevices = SelectedDevices
                .Except(validDevices);
            // The excluded view models go to the dialog as they are, without being turned into
            // InvalidDeviceViewModel objects first.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, validDevices.Any()))
            {
                return;
            }

            if (validDevices.Any())
            {
                ListUsers(validDevices.Select(deviceViewModel => deviceViewModel.Device));
            }
        }

        private void ListUsers(IEnumerable<WindowsClientApi.DeviceHandling.Devices.ManageableDeviceDto> devices)
        {
            // The id list is passed as a function, so the ServerId and Id pairs are built from the
            // devices only when the inner command calls it.
            new DevicePassword.ListUsersCommand(Owner,
                () =>
                    devices.Select(device =>
                        new WindowsClientApi.Common.IdDto(device.ServerId, device.Id.Value))).Execute(null);
        }
    }
}
