/*
 * Builds and filters the per-device rows of the wizard's last page for adjusting device
 * credentials. The base class turns cached devices and CSV rows into row data through the two
 * protected factory overrides here, which attach the fetched user list and password limit to each
 * device and take the user and password from the CSV. GetActionIsPossibleAndIntendedAndText
 * combines the base class's generic check with the rule object that the first page stored in
 * WizardState. UpdateDevicesToOperateOn applies the same decision to every row to fill
 * WizardState.DevicesToOperateOn with the devices the action will run on.
 */
using System.Collections.Generic;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DevicePassword.Internal;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.DeviceActionList
{
	internal class DeviceActionListService : DeviceActionListServiceBase, IDeviceActionListService
	{
		public DeviceActionListService(IInvalidDeviceService invalidDeviceService) : base(invalidDeviceService) { }

        protected override bool IgnoreAccessStatus => false;

		public void GetActionIsPossibleAndIntendedAndText(DeviceActData deviceActData, bool excludeDevicesNotSelectedChecked, bool roleIsChosen, out bool actionIsPossibleAndIntended, out string text)
		{
			// A failing generic result is final; when it passes, the action-specific rules below
			// replace both the flag and the text.
			GetActionIsPossibleAndIntendedAndTextGeneric(deviceActData, excludeDevicesNotSelectedChecked, out actionIsPossibleAndIntended, out text);

			if (actionIsPossibleAndIntended)
            {
                var actionTypeSpecific = (WizardState as WizardState)?.ActionTypeSpecific;
                if (actionTypeSpecific != null) // when testing, e.g.
                {
                    var intendedUser = deviceActData.DeviceActionData.User;
                    // Missing cached data becomes an empty access user and a null user list, and
                    // the limit falls back to 64. For example, a row whose cache entry is not a
                    // DeviceDataFromCacheEtc is checked against 64.
                    var userUsedByAdm = deviceActData.DeviceActionData.DeviceDataFromCache?.UserName ?? "";
                    var allUsersInDevice = (deviceActData.DeviceActionData.DeviceDataFromCache as DeviceDataFromCacheEtc)?.AllUsers;
                    var password = deviceActData.DeviceActionData.Password;
                    var maxPasswordLength = (deviceActData.DeviceActionData.DeviceDataFromCache as DeviceDataFromCacheEtc)?.MaxPasswordLength ?? 64;

                    actionIsPossibleAndIntended = actionTypeSpecific.NoUserConstraintsPreventsAction(intendedUser, userUsedByAdm, allUsersInDevice, password, maxPasswordLength, roleIsChosen);
                    text = actionTypeSpecific.GetIntendedActionText(intendedUser, userUsedByAdm, allUsersInDevice, password, maxPasswordLength, roleIsChosen);
                }
                else
                {
                    // Without a rule object, no device is treated as possible and the text is
                    // cleared.
                    actionIsPossibleAndIntended = false;
                    text = "";
                }
            }
		}

		public void UpdateDevicesToOperateOn(bool excludeDevicesNotSelectedChecked, RoleViewModel selectedRole, bool isControllingPtz)
		{
			if (DeviceActDataList != null)
			{
				// prepare a subset of the selected device after removing those with invalid data

				WizardState.DevicesToOperateOn = new List<DeviceActionDataBase>(DeviceActDataList.Count);
				foreach (var deviceActData in DeviceActDataList)
				{
					// A role counts as chosen whenever selectedRole is not null.
					GetActionIsPossibleAndIntendedAndText(deviceActData, excludeDevicesNotSelectedChecked, selectedRole != null, out var actionIsPossibleAndIntended, out _);
					if (actionIsPossibleAndIntended)
					{
						if (!(deviceActData.DeviceActionData is DeviceActionData deviceActionData))
						{
							Telvonex.Core.Logging.Log.Error("Device credentials, failure in composition of list of devices to operate on");
						}
						else
                        {
							// With no role selected, the default Role value is written.
							deviceActionData.UserRole = selectedRole?.Role ?? default;
							deviceActionData.IsControllingPtz = isControllingPtz;
                            WizardState.DevicesToOperateOn.Add(deviceActionData);
                        }
					}
				}
			}
			else
			{
				// With no rows, the state holds null rather than an empty list.
				WizardState.DevicesToOperateOn = null;
			}
		}


		protected override DeviceDataFromCache GetDeviceDataFromCache(DeviceViewModel device, DeviceAccessStatus accessStatus, bool isSelected)
		{
			if (device.DeviceId == null)
				return null; // to enable testing

			List<string> allUsersInDevice;
			int maxPasswordLength;
            // The user list and limit come from data fetched earlier into WizardState, keyed by
            // device id. A device without an entry gets a null list and a 64-character limit.
            if (WizardState is WizardState wizardState && wizardState.FetchedDeviceData != null && wizardState.FetchedDeviceData.ContainsKey(device.DeviceId))
			{
				allUsersInDevice = wizardState.FetchedDeviceData[device.DeviceId].Users;
				maxPasswordLength = wizardState.FetchedDeviceData[device.DeviceId].MaxPasswordLength;
			}
			else
            {
                allUsersInDevice = null;
                maxPasswordLength = 64;
			}

            return new DeviceDataFromCacheEtc
			{
				UserName = device.Device.UserName,
				ServerName = device.ServerName,
				ServerId = device.DeviceId.ServerId,
				Port = device.AddressAndPort.Port,
				MacAddress = device.MacAddress,
				Address = device.Device.Address,
				Id = device.DeviceId.Id,
				InterfaceId = device.Device.InterfaceId,

				AccessStatus = accessStatus,
				IsSelected = isSelected,

				AllUsers = allUsersInDevice,
				MaxPasswordLength = maxPasswordLength,
			};
		}

		protected override DeviceActionDataBase GetDeviceActionData(DeviceDataFromCache deviceDataFromCache, CsvDataForDevice csvDataForDevice)
		{
			// might be overridden by user when setting a password
			var userName = csvDataForDevice.User ?? deviceDataFromCache?.UserName ?? "";

			return new DeviceActionData
			{
				DeviceDataFromCache = deviceDataFromCache,
				ServerName = csvDataForDevice.ServerName, // redundant for DeviceDataFromCache
				MacAddress = csvDataForDevice.MacAddress, // redundant for DeviceDataFromCache
				Address = csvDataForDevice.Address, // redundant for DeviceDataFromCache
				Port = csvDataForDevice.Port, // redundant for DeviceDataFromCache

				User = userName,
				Password = csvDataForDevice.Password,
			};
		}
	}
}
