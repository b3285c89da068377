/*
 * Ties a device, identified and ordered by server ID then device ID, to its list of current
 * parameters, stored as given without sorting.
 */
using System.Collections.Generic;

namespace Client.Management.DeviceConfigurationTelemetry.Private
{
    internal class DeviceParametersOfDevice : DeviceUniqueId
    {
        public DeviceParametersOfDevice(string serverId, int deviceId, List<DeviceParameter> deviceParameterList)
            : base(serverId, deviceId)
        {
            DeviceParameterList = deviceParameterList;
        }

        public List<DeviceParameter> DeviceParameterList { get; }
    }
}
