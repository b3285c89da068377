/*
 * Builds one device's telemetry record. Identity and device data are copied from a DeviceData, and
 * the parameter changes come from merging the device's parameters before the change with the
 * applied parameters.
 */
using System;
using System.Collections.Generic;

namespace Client.Management.DeviceConfigurationTelemetry.Private
{
    internal class DeviceTelemetryData : DeviceUniqueId
    {
        public DeviceTelemetryData(DeviceData deviceData, List<DeviceParameter> parametersBeforeChangeList, List<DeviceParameter> appliedParameterList)
            : base(deviceData.ServerId, deviceData.DeviceId)
        {
            MacAddress = deviceData.MacAddress;
            Model = deviceData.Model;
            FirmwareVersion = deviceData.FirmwareVersion;
            ParameterChangeList = GenerateDeviceParameterChangeList(parametersBeforeChangeList, appliedParameterList);
        }

        public string MacAddress { get; }
        public string Model { get; }
        public string FirmwareVersion { get; }
        public List<DeviceParameterChange> ParameterChangeList { get; }

        private static List<DeviceParameterChange> GenerateDeviceParameterChangeList(List<DeviceParameter> parametersBeforeChangeList, List<DeviceParameter> appliedParameterList)
        {
            List<DeviceParameterChange> deviceParameterChangeList = new List<DeviceParameterChange>(appliedParameterList.Count);
            int oldParameterIndex = 0;
            int appliedParameterIndex = 0;

            // This is a merge join over two lists that must both be sorted by FullName. For each
            // applied parameter, the old index skips smaller names. A name match records the old
            // and new values even when they are the same, and applied names missing from the old
            // list are dropped. Example: before a=1, b=2, d=4 and applied b=5, c=7, d=4 give b
            // from 2 to 5 and d from 4 to 4, with c skipped.
            while (appliedParameterIndex < appliedParameterList.Count)
            {
                while (oldParameterIndex < parametersBeforeChangeList.Count && parametersBeforeChangeList[oldParameterIndex] < appliedParameterList[appliedParameterIndex])
                {
                    ++oldParameterIndex;
                }

                if (oldParameterIndex < parametersBeforeChangeList.Count && parametersBeforeChangeList[oldParameterIndex] == appliedParameterList[appliedParameterIndex])
                {
                    deviceParameterChangeList.Add(new DeviceParameterChange(appliedParameterList[appliedParameterIndex].FullName, parametersBeforeChangeList[oldParameterIndex].Value, appliedParameterList[appliedParameterIndex].Value));
                }

                ++appliedParameterIndex;
            }

            return deviceParameterChangeList;
        }
    }
}
