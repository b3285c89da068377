/*
 * Removes a user from the selected devices through DevicePassword.RemoveUserCommand. Execute takes
 * the devices the filter service accepts for user management. Every other selected device becomes
 * an InvalidDeviceViewModel holding its address, MAC address and a status from the invalid-device
 * service. No dialog is shown here; the invalid list goes to the inner command together with a
 * function that yields the valid devices' ids.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Management.DevicePassword;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    internal class RemoveUserCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;

        public RemoveUserCommand(IViewService viewService, IGeneralUserSettings generalUserSettings,
            IDeviceFilterService filterService,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IInvalidDeviceService invalidDeviceService)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(filterService, nameof(filterService));
            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
        }

        public override void Execute(object parameter)
        {
            var validDevices = filterService.GetVapixOrVapixWopOrOnvifDevicesWithStatusOK(SelectedDevices, invalidDeviceService.SupportsUserManagement);
            // Select is lazy, so GetStatus runs only when the inner command enumerates this list.
            var invalidDevices = SelectedDevices
               .Except(validDevices)
               .Select(deviceViewModel =>
                   new InvalidDeviceViewModel(deviceViewModel.Address, deviceViewModel.MacAddress, invalidDeviceService.GetStatus(deviceViewModel)));

            // If no selected device is valid, nothing runs at all, not even a list of the invalid
            // ones.
            if (validDevices.Any())
            {
                RemoveUser(validDevices.Select(deviceViewModel => deviceViewModel.Device), invalidDevices);
            }
        }

        private void RemoveUser(IEnumerable<ManageableDeviceDto> devices, IEnumerable<InvalidDeviceViewModel> invalidDevices)
        {
            // The inner command is built and executed at once with a null parameter, and it is not
            // kept.
            new DevicePassword.RemoveUserCommand(Owner,
                    () =>
                        devices.Select(device =>
                            new WindowsClientApi.Common.IdDto(device.ServerId, device.Id.Value)),
                    invalidDevices)
                .Execute(null);
        }
    }
}
