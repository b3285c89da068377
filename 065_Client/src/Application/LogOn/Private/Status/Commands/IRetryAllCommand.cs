namespace Client.Application.LogOn.Private.Status.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Client.Application.LogOn.Private.Commands;
    using Client.Application.LogOn.Private.Status.ListPresentation;
    using Client.Configuration.Application.Settings.Servers;

    /// <summary>
    /// What callers use of <see cref="RetryAllCommand"/>.
    /// </summary>
    internal interface IRetryAllCommand : System.Windows.Input.ICommand
    {

    }
}
