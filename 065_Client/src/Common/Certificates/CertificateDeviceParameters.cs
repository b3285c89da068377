using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.Certificates;

/// <summary>
/// Handles data needed to apply certificates to devices.
/// </summary>
public class CertificateDeviceParameters
{
    /// <param name="name">The name of the device (document ID in the database).</param>
    /// <param name="macAddress">The physical address of the device (e.g. the serial number).</param>
    /// <param name="deviceConnection">The device to talk to.</param>
    public CertificateDeviceParameters(string name, string macAddress, DeviceConnection deviceConnection)
    {
        // Values are stored as given, with no null or format checks, so callers must pass usable
        // ones.
        Name = name;
        MacAddress = macAddress;
        // All three properties are get-only and set only here, so an instance never changes after
        // construction.
        DeviceConnection = deviceConnection;
    }

    /// <summary>
    /// Gets the name of the device (document ID in the database).
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the physical address of the device (serial number).
    /// </summary>
    public string MacAddress { get; }

    /// <summary>
    /// Gets the device to transfer the certificate to.
    /// </summary>
    public DeviceConnection DeviceConnection { get; }
}
