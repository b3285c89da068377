using System.Windows.Input;

namespace Client.Configuration.Servers.Private
{
    /// <summary>
    /// The edit server command of the servers list.
    /// </summary>
    internal interface IEditServerCommand : ICommand
    {
    }
}
