/*
 * Describes one device in the device list: its id, identity strings such as name, MAC address,
 * product type, model and firmware version, how to reach it (address, port, authentication method,
 * protocol), and its accessibility status. Every value passes straight through the constructor
 * into a get-only property.
 */
using ExternalApi.AcsApi.Common.AccessibilityStatus.Dtos;

namespace ExternalApi.AcsApi.DeviceHandling.Devices.Dtos
{
    public class DeviceDto
    {
        /// <summary>
        /// Eleven positional arguments, most of them strings, with no validation, so a port of 0 or
        /// a null address is stored exactly as given.
        /// </summary>
        public DeviceDto(
            DeviceIdDto deviceId,
            string name,
            string macAddress,
            string productType,
            string model,
            string firmwareVersion,
            string address,
            int port,
            string authenticationMethod,
            string protocol,
            StatusDto status)
        {
            DeviceId = deviceId;
            Name = name;
            MacAddress = macAddress;
            ProductType = productType;
            Model = model;
            FirmwareVersion = firmwareVersion;
            Address = address;
            Port = port;
            AuthenticationMethod = authenticationMethod;
            Protocol = protocol;
            Status = status;
        }

        public DeviceIdDto DeviceId { get; }
        
        public string Name { get; }
        
        public string MacAddress { get; }
        
        public string ProductType { get; }
        
        public string Model { get; }
        
        public string FirmwareVersion { get; }
        
        public string Address { get; }
        
        public int Port { get; }
        
        public string AuthenticationMethod { get; }
        
        public string Protocol { get; }
        
        public StatusDto Status { get; }
    }
}
