using System.Windows.Input;

namespace Client.Configuration.Servers.Private
{
    /// <summary>
    /// The add server command of the servers list.
    /// </summary>
    internal interface IAddServerCommand : ICommand
    {
    }
}
