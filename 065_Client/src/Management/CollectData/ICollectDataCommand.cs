namespace Client.Management.CollectData
{
    /// <summary>
    /// Collects data (server report, device logs) from the selected devices.
    /// </summary>
    internal interface ICollectDataCommand : System.Windows.Input.ICommand
    {
    }
}
