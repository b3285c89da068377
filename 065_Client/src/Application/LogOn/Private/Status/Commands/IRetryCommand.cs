namespace Client.Application.LogOn.Private.Status.Commands
{
    using System;
    using System.Windows.Input;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Client.Configuration.Application.Settings.Servers;

    /// <summary>
    /// What callers use of <see cref="RetryCommand"/>.
    /// </summary>
    internal interface IRetryCommand : System.Windows.Input.ICommand
    {

    }
}
