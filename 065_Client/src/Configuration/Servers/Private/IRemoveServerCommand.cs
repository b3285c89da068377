using System.Windows.Input;

namespace Client.Configuration.Servers.Private
{
    /// <summary>
    /// The remove server command of the servers list.
    /// </summary>
    internal interface IRemoveServerCommand : ICommand
    {
    }
}
