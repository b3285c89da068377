using System.Windows.Input;

namespace Client.Configuration
{
    /// <summary>
    /// Opens the I/O monitoring dialog for the server chosen in it.
    /// </summary>
    public interface IShowIOMonitoringDialogCommand : ICommand
    {
    }
}
