namespace Client.Management.DeviceConfiguration
{
    /// <summary>
    /// Saves the configuration of the selected device to a file.
    /// </summary>
    internal interface ISaveConfigurationCommand : System.Windows.Input.ICommand
    {
    }
}
