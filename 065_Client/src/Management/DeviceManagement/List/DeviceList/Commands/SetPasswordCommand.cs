/*
 * Sets a password on the selected devices through DevicePassword.SetPasswordCommand. Execute keeps
 * the devices the filter service accepts for user management and wraps every other selected device
 * in an InvalidDeviceViewModel with its status. When a valid device exists, it asks the injected
 * factory for the inner command and runs it. The factory gets the owner, a function yielding the
 * valid devices' ids, and the invalid list.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.Common.InvalidDevices;
using Client.Management.DevicePassword;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    internal class SetPasswordCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;
        /// <summary>
        /// The inner command type has the same name as this class, so it is written with its
        /// namespace. The factory's three arguments are the owner view model, the id function and
        /// the invalid devices.
        /// </summary>
        private readonly Func<ViewModelBase, Func<IEnumerable<WindowsClientApi.Common.IdDto>>, IEnumerable<InvalidDeviceViewModel>, Management.DevicePassword.SetPasswordCommand> setPasswordProvider;

        public SetPasswordCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IDeviceFilterService filterService, DeviceSelectionCommandParameters deviceSelectionParameters,
            IInvalidDeviceService invalidDeviceService,
            Func<ViewModelBase, Func<IEnumerable<WindowsClientApi.Common.IdDto>>, IEnumerable<InvalidDeviceViewModel>, DevicePassword.SetPasswordCommand> setPasswordProvider)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(filterService, nameof(filterService));
            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
            this.setPasswordProvider = setPasswordProvider;
        }

        public override void Execute(object parameter)
        {
            var validDevices = filterService.GetVapixOrVapixWopOrOnvifDevicesWithStatusOK(SelectedDevices, invalidDeviceService.SupportsUserManagement);
            // Select is lazy, so GetStatus is called for each excluded device only when the inner
            // command enumerates the list.
            var invalidDevices = SelectedDevices
               .Except(validDevices)
               .Select(deviceViewModel =>
                   new InvalidDeviceViewModel(deviceViewModel.Address, deviceViewModel.MacAddress, invalidDeviceService.GetStatus(deviceViewModel)));

            // With no valid devices the command ends silently, and the invalid list is never
            // shown.
            if (validDevices.Any())
            {
                SetPassword(validDevices.Select(deviceViewModel => deviceViewModel.Device), invalidDevices);
            }
        }

        private void SetPassword(
            IEnumerable<WindowsClientApi.DeviceHandling.Devices.ManageableDeviceDto> devices,
            IEnumerable<InvalidDeviceViewModel> invalidDevices)
        {
            // The ids are again deferred behind a function, built as ServerId and Id pairs only
            // when the inner command asks for them.
            setPasswordProvider(Owner, () =>
                devices.Select(device => new WindowsClientApi.Common.IdDto(device.ServerId, device.Id.Value)),
                invalidDevices)
                .Execute(null);
        }
    }
}
