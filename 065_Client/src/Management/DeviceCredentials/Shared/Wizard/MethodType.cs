namespace Client.Management.DeviceCredentials.Shared.Wizard
{
    /// <summary>
    /// Chooses between entering credentials by hand, reading them from a CSV file and acting on the devices
    /// selected in the device list.
    /// </summary>
    internal enum MethodType
    {
        Manual,

        File,

        List,
    }
}
