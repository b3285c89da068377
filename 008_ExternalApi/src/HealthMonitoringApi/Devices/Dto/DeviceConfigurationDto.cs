/*
 * Full configuration of one device, including its list of CameraConfigurationDto entries. Most
 * descriptive fields are nullable strings. DeviceId, Port, ApiMode, SecurityMode, DeviceType and
 * Cameras are declared non-nullable.
 */
namespace ExternalApi.HealthMonitoringApi.Devices.Dto
{
    public class DeviceConfigurationDto
    {
        /// <summary>
        /// Fifteen values stored as passed. The nullable strings may be null without any check.
        /// </summary>
        public DeviceConfigurationDto(
            int deviceId,
            string? productType,
            string? macAddress,
            string? model,
            string? manufacturer,
            string? firmwareVersion,
            ApiModeDto apiMode,
            string? communicationAddress,
            string? userName,
            SecurityModeDto securityMode,
            int port,
            string? networkInterfaceId,
            DeviceTypeDto deviceType,
            string? name,
            global::System.Collections.Generic.IList<CameraConfigurationDto> cameras)
        {
            DeviceId = deviceId;
            ProductType = productType;
            MacAddress = macAddress;
            Model = model;
            Manufacturer = manufacturer;
            FirmwareVersion = firmwareVersion;
            ApiMode = apiMode;
            CommunicationAddress = communicationAddress;
            UserName = userName;
            SecurityMode = securityMode;
            Port = port;
            NetworkInterfaceId = networkInterfaceId;
            DeviceType = deviceType;
            Name = name;
            Cameras = cameras;
        }

        public int DeviceId { get; }
        public string? ProductType { get; }
        public string? MacAddress { get; }
        public string? Model { get; }
        public string? Manufacturer { get; }
        public string? FirmwareVersion { get; }
        public ApiModeDto ApiMode { get; }
        public string? CommunicationAddress { get; }
        public string? UserName { get; }
        public SecurityModeDto SecurityMode { get; }
        public int Port { get; }
        public string? NetworkInterfaceId { get; }
        public DeviceTypeDto DeviceType { get; }
        public string? Name { get; }
        /// <summary>
        /// global:: is required here. Inside this namespace a bare System would resolve to the
        /// sibling ExternalApi.HealthMonitoringApi.System namespace, not the framework one.
        /// </summary>
        public global::System.Collections.Generic.IList<CameraConfigurationDto> Cameras { get; }
    }
}
