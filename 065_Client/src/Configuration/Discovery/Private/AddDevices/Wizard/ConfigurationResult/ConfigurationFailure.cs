/*
 * Immutable record of a device that could not be configured: its name, IP address, MAC address,
 * model and the reason, set once through the constructor.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.ConfigurationResult;

internal class ConfigurationFailure
{
    public ConfigurationFailure(string name, string ipAddress, string macAddress, string model, string reason)
    {
        Name = name;
        IpAddress = ipAddress;
        MacAddress = macAddress;
        Model = model;
        Reason = reason;
    }

    public string Name { get; }

    public string IpAddress { get; }

    public string MacAddress { get; }

    public string Model { get; }

    public string Reason { get; }
}
