/*
 * Provide-specific logic for the device action list page, on top of the shared base service. Each
 * device row starts from the base's generic verdict. Accepted rows are then rejected if the user
 * has invalid symbols; otherwise the action text is chosen by the skip-if-unverifiable option.
 * UpdateDevicesToOperateOn reruns that verdict for every row and collects the accepted
 * DeviceActionData into WizardState.DevicesToOperateOn. The two overrides build the cached device
 * snapshot and merge it with the CSV values, where the CSV user wins over the cached one.
 */
using Telvonex.Core.Logging;
using Client.Common.UI.ValidationRules;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.Common;
using System;
using static Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList.DeviceActionListServiceBase;
using WizardState = Client.Management.DeviceCredentials.Provide.Private.Wizard.WizardState;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.DeviceActionList
{
    internal class DeviceActionListService :
        DeviceActionListServiceBase,
        IDeviceActionListService
    {
        private readonly UserNameValidator userNameValidator = new UserNameValidator();

        public DeviceActionListService(IInvalidDeviceService invalidDeviceService)
            : base(invalidDeviceService)
        {
        }

        protected override bool IgnoreAccessStatus => true;

        public void GetActionIsPossibleAndIntendedAndText(
            DeviceActData deviceActData, bool excludeDevicesNotSelectedChecked, bool skipUpdateIfCredentialsCannotBeVerifiedChecked,
            out bool actionIsPossibleAndIntended, out string text)
        {
            GetActionIsPossibleAndIntendedAndTextGeneric(deviceActData, excludeDevicesNotSelectedChecked, out actionIsPossibleAndIntended, out text);
            // Only rows the base accepts get the extra checks; rejected rows keep the base's text.
            if (actionIsPossibleAndIntended)
            {
                // Example: a user the validator rejects turns the row off and replaces its text,
                // even though the base accepted it.
                if (!userNameValidator.Validate(deviceActData.DeviceActionData.User))
                {
                    actionIsPossibleAndIntended = false;
                    text = Resources.DeviceCredentialsAdjustProvide_NoActionUserContainsInvalidSymbols;
                    return;
                }

                // The verdict stays true here; the option only selects which message is shown.
                text = skipUpdateIfCredentialsCannotBeVerifiedChecked
                    ? Resources.DeviceCredentialsProvide_UpdateCredentialsInCaseTheyCanBeVerified
                    : Resources.DeviceCredentialsProvide_UpdateCredentialsInDatabase;
            }
        }

        public void UpdateDevicesToOperateOn(bool excludeDevicesNotSelectedChecked, bool skipUpdateIfCredentialsCannotBeVerifiedChecked)
        {
            // A null list leaves DevicesToOperateOn null rather than empty.
            if (DeviceActDataList != null)
            {
                // A fresh list replaces any earlier one, so repeated calls do not accumulate rows.
                // The row count is used as capacity because it is the upper bound.
                WizardState.DevicesToOperateOn = new System.Collections.Generic.List<DeviceActionDataBase>(DeviceActDataList.Count);
                foreach (DeviceActData deviceActData in DeviceActDataList)
                {
                    // Same check and flags the view model uses for the table, so the collected
                    // rows match those shown as not greyed out.
                    GetActionIsPossibleAndIntendedAndText(deviceActData, excludeDevicesNotSelectedChecked, skipUpdateIfCredentialsCannotBeVerifiedChecked, out bool actionIsPossibleAndIntended, out string _);
                    if (actionIsPossibleAndIntended)
                    {
                        // Rows whose action data is not this wizard's DeviceActionData are logged
                        // and skipped.
                        var dd = deviceActData.DeviceActionData as DeviceActionData;
                        if (dd == null)
                        {
                            Log.Error("Device credentials provide, failure in composition of list of devices to operate on");
                            continue;
                        }
                        {
                            if (WizardState is WizardState wiState)
                            {
                                // The flag is written only when the state is the provide-specific
                                // type, and only once at least one row is accepted.
                                wiState.SkipUpdateIfCredentialsCannotBeVerified = skipUpdateIfCredentialsCannotBeVerifiedChecked;
                            }

                            WizardState.DevicesToOperateOn.Add(dd);
                        }
                    }
                }
            }
            else
            {
                WizardState.DevicesToOperateOn = null;
            }
        }

        protected override DeviceDataFromCache GetDeviceDataFromCache(DeviceViewModel device, DeviceAccessStatus accessStatus, bool isSelected)
        {
            // Devices without an id yield null, which GetDeviceActionData tolerates through its
            // null-conditional access.
            if (device.DeviceId == null)
            {
                return null;
            }

            return new DeviceDataFromCache()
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
                IsSelected = isSelected
            };
        }

        protected override DeviceActionDataBase GetDeviceActionData(DeviceDataFromCache deviceDataFromCache, CsvDataForDevice csvDataForDevice)
        {
            // Example: a null CSV user with cached user "user1" gives "user1"; if both are null
            // the user is an empty string.
            string user = csvDataForDevice.User ?? deviceDataFromCache?.UserName ?? "";

            // Server name, MAC, address, port and password come only from the CSV row. The cache
            // snapshot is attached whole, and the table uses it as the port fallback.
            return new DeviceActionData()
            {
                DeviceDataFromCache = deviceDataFromCache,
                ServerName = csvDataForDevice.ServerName,
                MacAddress = csvDataForDevice.MacAddress,
                Address = csvDataForDevice.Address,
                Port = csvDataForDevice.Port,
                User = user,
                Password = csvDataForDevice.Password
            };
        }
    }
}
