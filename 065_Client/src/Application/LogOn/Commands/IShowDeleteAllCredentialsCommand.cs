namespace Client.Application.LogOn.Commands
{
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Client.Application.LogOn.Commands;
    using Client.Common.Telemetering;
    using Client.Configuration.Application.ServerLists;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="ShowDeleteAllCredentialsCommand"/>.
    /// </summary>
    public interface IShowDeleteAllCredentialsCommand : System.Windows.Input.ICommand
    {

    }
}
