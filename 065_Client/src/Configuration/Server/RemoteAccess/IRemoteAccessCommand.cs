using System.Windows.Input;

namespace Client.Configuration.Server.RemoteAccess
{
    /// <summary>
    /// Opens the remote access dialog, confirming first where enabling needs it.
    /// </summary>
    public interface IRemoteAccessCommand : ICommand
    {
    }
}
