namespace Client.Management.RestorePoint
{
    /// <summary>
    /// What callers use of <see cref="Private.ReplaceDeviceCommand"/>: the replace-device command of the tool bars.
    /// </summary>
    public interface IReplaceDeviceCommand : System.Windows.Input.ICommand
    {
    }
}
