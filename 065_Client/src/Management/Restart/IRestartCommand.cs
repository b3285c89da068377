namespace Client.Management.Restart
{
    /// <summary>
    /// Restarts the selected devices.
    /// </summary>
    internal interface IRestartCommand : System.Windows.Input.ICommand
    {
    }
}
