using System.Windows.Input;

namespace Client.Configuration.Application.ServerLists.Commands
{
    /// <summary>
    /// Exports the server list to a file.
    /// </summary>
    public interface IExportServerListCommand : ICommand
    {
    }
}
