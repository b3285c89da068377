namespace Client.Application.LogOn.Commands
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Client.Common;
    using Client.Properties;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Controls.Progress;
    using Client.Application.LogOn.Commands;
    using Client.Application.LogOn.Services;
    using Telvonex.Core.Threading;

    /// <summary>
    /// What callers use of <see cref="DisconnectCommand"/>.
    /// </summary>
    internal interface IDisconnectCommand : System.Windows.Input.ICommand
    {

    }
}
