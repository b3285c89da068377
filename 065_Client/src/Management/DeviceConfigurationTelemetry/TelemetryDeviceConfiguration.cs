/*
 * Sends telemetry about device configuration that was applied to devices. Device view models, each
 * device's configuration read before the change, and the applied parameter set are turned into
 * three sorted lists. Devices are merge-joined with their configurations by server ID and device
 * ID, and each match diffs its old parameters against the same applied list. Each device's changes
 * are then split into size-limited dictionaries and sent as events that all share one operation ID
 * for the call.
 */
using System.Collections.Generic;
using System.Globalization;
using CA.Core.Telemetring;
using Client.Management.DeviceConfigurationTelemetry.Private;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.DeviceConfiguration;

namespace Client.Management.DeviceConfigurationTelemetry
{
    public static class TelemetryDeviceConfiguration
    {
        /// <summary>
        /// This is the budget per event dictionary, and it counts the per-device fixed fields as
        /// well as the change entries.
        /// </summary>
        private const int MaxNumberOfCharactersToAppendPerTelemetryItem = 50000;

        public static void GenerateAndSendTelemetry(
            IList<DeviceViewModel> deviceViewModelList,
            IList<GetDeviceConfigurationResultDto> getDeviceConfigurationResultDtoList,
            SetDeviceConfigurationDto setDeviceConfigurationDto)
        {
            var deviceTelemetryDataList = GenerateDeviceTelemetryDataList(deviceViewModelList, getDeviceConfigurationResultDtoList, setDeviceConfigurationDto);
            // The key comes from the first matched device, which has the lowest server ID after
            // sorting; with no matched devices the key is empty and nothing is sent.
            var someSiteKey = deviceTelemetryDataList.Count > 0 ? deviceTelemetryDataList[0].ServerId : "";
            var operationId = GenerateAnOperationId(someSiteKey);
            SendTelemetry(deviceTelemetryDataList, operationId);
        }

        private static List<DeviceTelemetryData> GenerateDeviceTelemetryDataList(
            IList<DeviceViewModel> deviceViewModelList,
            IList<GetDeviceConfigurationResultDto> getDeviceConfigurationResultDtoList,
            SetDeviceConfigurationDto setDeviceConfigurationDto)
        {
            var deviceDataList = GenerateSortedDeviceDataList(deviceViewModelList);
            var deviceParametersOfDeviceList = GenerateSortedDeviceParametersList(getDeviceConfigurationResultDtoList);
            var appliedParameterList = GenerateSortedAppliedParameterList(setDeviceConfigurationDto);
            var deviceTelemetryDataList = new List<DeviceTelemetryData>(deviceDataList.Count);

            int deviceDataIndex = 0;
            int deviceParametersOfDeviceIndex = 0;
            // In this merge join, the outer loop walks configurations, devices with smaller IDs
            // are skipped, and a configuration with no matching device produces nothing. Example:
            // with devices (S1,1), (S1,3) and configurations (S1,2), (S1,3), the first
            // configuration skips device 1, finds 3 unequal and is dropped; the second matches
            // device 3.
            while (deviceParametersOfDeviceIndex < deviceParametersOfDeviceList.Count)
            {
                while (deviceDataIndex < deviceDataList.Count && deviceDataList[deviceDataIndex] < deviceParametersOfDeviceList[deviceParametersOfDeviceIndex])
                {
                    ++deviceDataIndex;
                }

                // == is the overloaded comparison of server ID and device ID, not reference
                // equality; both sides are DeviceUniqueId subclasses.
                if (deviceDataIndex < deviceDataList.Count && deviceDataList[deviceDataIndex] == deviceParametersOfDeviceList[deviceParametersOfDeviceIndex])
                {
                    deviceTelemetryDataList.Add(new DeviceTelemetryData(deviceDataList[deviceDataIndex], deviceParametersOfDeviceList[deviceParametersOfDeviceIndex].DeviceParameterList, appliedParameterList));
                }

                ++deviceParametersOfDeviceIndex;
            }

            return deviceTelemetryDataList;
        }

        /// <summary>
        /// The sort makes the list usable by the merge join.
        /// </summary>
        private static List<DeviceData> GenerateSortedDeviceDataList(IList<DeviceViewModel> devices)
        {
            var deviceDataList = new List<DeviceData>(devices.Count);

            foreach (var device in devices)
            {
                // Server IDs become strings the same way here and in the configuration list, so
                // both lists sort by the same culture-sensitive string order and the join lines
                // up.
                deviceDataList.Add(new DeviceData(device.DeviceId.ServerId.ToString(), device.DeviceId.Id, device.MacAddress, device.Model, device.FirmwareVersion));
            }

            deviceDataList.Sort();

            return deviceDataList;
        }

        private static List<DeviceParametersOfDevice> GenerateSortedDeviceParametersList(IList<GetDeviceConfigurationResultDto> configurationDtos)
        {
            var deviceParametersOfDeviceList = new List<DeviceParametersOfDevice>(configurationDtos.Count);

            foreach (var configurationDto in configurationDtos)
            {
                var deviceParameterList = new List<DeviceParameter>(configurationDto.Configuration.ParameterDefinitions.Count);
                foreach (var parameterDefinition in configurationDto.Configuration.ParameterDefinitions)
                {
                    deviceParameterList.Add(new DeviceParameter(parameterDefinition.FullName, parameterDefinition.StringValue));
                }
                // Each device's parameters must be sorted by FullName for the diff in
                // DeviceTelemetryData.
                deviceParameterList.Sort();

                deviceParametersOfDeviceList.Add(new DeviceParametersOfDevice(configurationDto.Device.ServerId.ToString(), configurationDto.Device.Id, deviceParameterList));
            }

            // This sorts by server ID, then device ID, for the outer merge join.
            deviceParametersOfDeviceList.Sort();

            return deviceParametersOfDeviceList;
        }

        private static List<DeviceParameter> GenerateSortedAppliedParameterList(SetDeviceConfigurationDto configuration)
        {
            List<DeviceParameter> deviceParameterList = new List<DeviceParameter>(configuration.ParameterList.Count);
            foreach (var deviceParameterDto in configuration.ParameterList)
            {
                // Applied names are matched against the devices' FullName values, so both must use
                // the same naming for a change to be found.
                deviceParameterList.Add(new DeviceParameter(deviceParameterDto.Name, deviceParameterDto.Value));
            }
            // This list is built and sorted once, then shared by every device's diff.
            deviceParameterList.Sort();

            return deviceParameterList;
        }

        private static void SendTelemetry(List<DeviceTelemetryData> deviceTelemetryDataList, string operationId)
        {
            foreach (var deviceTelemetryData in deviceTelemetryDataList)
            {
                // These fields are repeated in every event for this device: hashes of the server
                // ID and MAC address, the raw MAC address, the model, the firmware and the shared
                // operation ID.
                var additionalParameters = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>(TelemetryProperty.SiteHash.ToString(), Telemetry.ComputeHash(deviceTelemetryData.ServerId)),
                    new KeyValuePair<string, string>(TelemetryProperty.SystemHash.ToString(), Telemetry.ComputeHash(deviceTelemetryData.MacAddress)),
                    new KeyValuePair<string, string>(TelemetryProperty.SystemHashMachineIndependent.ToString(), Telemetry.ComputeHashMachineIndependent(deviceTelemetryData.MacAddress)),
                    new KeyValuePair<string, string>(TelemetryProperty.MacAddress.ToString(), deviceTelemetryData.MacAddress),
                    new KeyValuePair<string, string>(TelemetryProperty.Model.ToString(), deviceTelemetryData.Model),
                    new KeyValuePair<string, string>(TelemetryProperty.FirmwareVersion.ToString(), deviceTelemetryData.FirmwareVersion),
                    new KeyValuePair<string, string>(TelemetryProperty.OperationId.ToString(), operationId),
                };

                var listOfDictionaries = ParameterChangeDictionaryGenerator.GetListOfDictionaries(
                    deviceTelemetryData.ParameterChangeList,
                    additionalParameters,
                    MaxNumberOfCharactersToAppendPerTelemetryItem,
                    6);  // the sum of characters used after generating the dictionary and adding additionalParameters, including quotation marks, braces, colon and commas

                // One event is sent per dictionary, so a device with no recorded changes sends
                // none.
                foreach (var dictionary in listOfDictionaries)
                {
                    Telemetry.EventDynamicKey(TelemetryCategory.Feature, "DeviceSettingsApply", dictionary, isHashNeeded: false, rateLimit: false, useInstallationKey: false);
                }
            }
        }

        private static string GenerateAnOperationId(string someSiteKey)
        {
            // Appending the current tick count gives a different ID on each call for the same
            // site, and invariant culture keeps the number's text format fixed.
            return Telemetry.ComputeHash(someSiteKey + System.DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture));
        }
    }
}
