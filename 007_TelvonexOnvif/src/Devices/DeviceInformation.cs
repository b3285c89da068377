/*
 * Immutable holder for the identity strings a device reports, each stored exactly as passed to the
 * constructor with no checks, so any of them may be null or empty.
 */
namespace Telvonex.Onvif.Devices
{
    public class DeviceInformation
    {
        public DeviceInformation(string manufacturer, string model, string firmwareVersion, string macAddress, string hardwareId)
        {
            Manufacturer = manufacturer;
            Model = model;
            FirmwareVersion = firmwareVersion;
            MacAddress = macAddress;
            HardwareId = hardwareId;
        }

        public string Manufacturer { get; }
        public string Model { get; }
        public string FirmwareVersion { get; }
        public string MacAddress { get; }
        public string HardwareId { get;  }
    }
}
