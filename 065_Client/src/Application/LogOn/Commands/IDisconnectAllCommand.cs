namespace Client.Application.LogOn.Commands
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Client.Application.LogOn.Commands;
    using Client.Application.LogOn.Services;

    /// <summary>
    /// What callers use of <see cref="DisconnectAllCommand"/>.
    /// </summary>
    public interface IDisconnectAllCommand : System.Windows.Input.ICommand
    {

    }
}
