namespace Client.Application.LogOn.Commands
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Client.Application.LogOn.Commands;
    using Client.Application.LogOn.Services;

    /// <summary>
    /// What callers use of <see cref="CreateConnectionCommand"/>.
    /// </summary>
    public interface ICreateConnectionCommand : System.Windows.Input.ICommand
    {

    }
}
