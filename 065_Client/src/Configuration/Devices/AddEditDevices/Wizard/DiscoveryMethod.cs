namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    /// <summary>
    /// How the device wizard looks for devices: on the local network, in an IP range, or from a list of devices.
    /// </summary>
    public enum DiscoveryMethod
    {
        Default,
        HttpRange,
        HttpDeviceList,
    }
}
