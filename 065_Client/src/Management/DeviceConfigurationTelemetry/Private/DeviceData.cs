/*
 * Carries a device's identity with its MAC address, model and firmware version; through its base
 * class it orders and equals by server ID, then device ID.
 */
#nullable enable

namespace Client.Management.DeviceConfigurationTelemetry.Private
{
    internal class DeviceData : DeviceUniqueId
    {
        public DeviceData(string serverId, int deviceId, string? macAddress, string model, string? firmwareVersion)
            : base(serverId, deviceId)
        {
            MacAddress = macAddress;
            Model = model;
            FirmwareVersion = firmwareVersion;
        }

        public string? MacAddress { get; }
        public string? Model { get; }
        public string? FirmwareVersion { get; }
    }
}
