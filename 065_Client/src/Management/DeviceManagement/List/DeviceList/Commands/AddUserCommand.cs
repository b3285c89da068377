/*
 * Adds a user to the selected devices of one protocol family. Execute asks the filter service for
 * two lists of selected devices whose status is OK, both filtered with SupportsUserManagement: the
 * VAPIX or VAPIX WOP devices and the ONVIF devices. A selection that holds both families gets a
 * warning and goes no further. Otherwise the non-empty family is chosen, and every other selected
 * device is passed along with its status as invalid. AddUser turns the chosen devices into ids and
 * runs the add-user command of the password area with the ONVIF flag.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.DevicePassword;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using Parameter = Telvonex.Core.Contracts.Parameter;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
	internal class AddUserCommand : DeviceSelectionWithoutErrorsCommandBase
	{
		private readonly IDeviceFilterService filterService;
		private readonly IInvalidDeviceService invalidDeviceService;

		public AddUserCommand(
			IViewService viewService,
			IGeneralUserSettings generalUserSettings,
			IDeviceFilterService filterService,
			DeviceSelectionCommandParameters deviceSelectionParameters,
			IInvalidDeviceService invalidDeviceService)
			: base(viewService, generalUserSettings, deviceSelectionParameters)
		{
			Parameter.RequiresNotNull(filterService);

			this.filterService = filterService;
			this.invalidDeviceService = invalidDeviceService;
		}

		public override void Execute(object parameter)
		{
			var vapixDevicesWithStatusOk = filterService.GetVapixOrVapixWopDevicesWithStatusOK(SelectedDevices, invalidDeviceService.SupportsUserManagement);
			var onvifDevicesWithStatusOk = filterService.GetOnvifDevicesWithStatusOK(SelectedDevices, invalidDeviceService.SupportsUserManagement);

			// A mixed selection is refused as a whole rather than split into two runs.
			if (onvifDevicesWithStatusOk.Any() && vapixDevicesWithStatusOk.Any())
			{
				ViewService.ShowMessageBox(
					Owner,
					Properties.Resources.MixedVapixOnvifUserWarning,
					Properties.Resources.Users_Add_Failed,
					MessageBoxButton.OK,
					MessageBoxImage.Warning);
				return;
			}

			IList<DeviceViewModel> devices;
			bool isOnvifDevices;
			// VAPIX is chosen when its list is non-empty. When both lists are empty, devices
			// becomes the empty ONVIF list and the Any check below skips the call.
			if (vapixDevicesWithStatusOk.Any())
			{
				devices = vapixDevicesWithStatusOk;
				isOnvifDevices = false;
			}
			else
			{
				devices = onvifDevicesWithStatusOk;
				isOnvifDevices = true;
			}

			// This query is deferred. For example, with three selected devices where two VAPIX
			// devices are OK and one is offline, the offline one becomes a single
			// InvalidDeviceViewModel.
			var invalidDevices = SelectedDevices
				.Except(devices)
				.Select(deviceViewModel => new InvalidDeviceViewModel(deviceViewModel.Address, deviceViewModel.MacAddress,
					invalidDeviceService.GetStatus(deviceViewModel)));

			if (devices.Any())
			{
				AddUser(
					devices.Select(deviceViewModel => deviceViewModel.Device),
					invalidDevices,
					isOnvifDevices);
			}
		}

		/// <summary>
		/// The id selector is a lambda, so the inner command builds the IdDto list only when it
		/// invokes it. Each device's Id is cast to int.
		/// </summary>
		private void AddUser(IEnumerable<ManageableDeviceDto> devices, IEnumerable<InvalidDeviceViewModel> invalidDevices,
			bool isOnvifDevices) =>
			new Client.Management.DevicePassword.AddUserCommand(Owner, () => devices.Select(device => new IdDto(device.ServerId, (int)device.Id)), invalidDevices).Execute(isOnvifDevices);
	}
}
