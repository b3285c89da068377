namespace Client.Application.LogOn.Private.Status.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Telvonex.UI.UIDispatcher;
    using Client.Application.LogOn.Services;
    using Client.Common.Telemetering;
    using Client.Configuration.Application.ServerLists;
    using Client.Configuration.Application.Settings.Servers;

    /// <summary>
    /// What callers use of <see cref="ConnectDisconnectCommand"/>.
    /// </summary>
    internal interface IConnectDisconnectCommand : System.Windows.Input.ICommand
    {

    }
}
