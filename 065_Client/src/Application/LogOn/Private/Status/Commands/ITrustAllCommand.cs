namespace Client.Application.LogOn.Private.Status.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Client.Application.LogOn.Private.Status.ListPresentation;
    using Client.Configuration.Application.Settings.Servers;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="TrustAllCommand"/>.
    /// </summary>
    internal interface ITrustAllCommand : System.Windows.Input.ICommand
    {

    }
}
