namespace Client.Management.DeviceConfiguration
{
    /// <summary>
    /// Configures the selected devices from a device, a file or the merged configuration.
    /// </summary>
    internal interface IDeviceConfigurationCommand : System.Windows.Input.ICommand
    {
    }
}
