/*
 * Holds a device's id, name and MAC address as plain settable properties and converts them into a
 * new DeviceEntity through that entity's three-argument constructor.
 */
namespace Telvonex.Vehicle.Data.Device.Model;

using Telvonex.Vehicle.Data.DataAccess.Model;

public class DeviceModel
{
    public DeviceModel(string deviceId, string deviceName, string macAddress)
    {
        DeviceId = deviceId;
        DeviceName = deviceName;
        MacAddress = macAddress;
    }

    public string DeviceId { get; set; }

    public string DeviceName { get; set; }

    public string MacAddress { get; set; }

    public DeviceEntity ToDeviceEntity()
    {
        return new DeviceEntity(this.DeviceId, this.DeviceName, this.MacAddress);
    }
}
