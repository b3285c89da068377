/*
 * Retries log-on for a single server. It is enabled only while that server's status code is one of
 * the retryable failure states. Enablement is refreshed through WPF's CommandManager requery.
 */
using System;
using System.Windows.Input;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.Status.Commands;

internal class RetryCommand : IRetryCommand
{
    private readonly IRetryLogOnService retryLogOnService;
    private readonly ServerStatus serverStatus;
    /// <summary>
    /// The ServerData reference is captured once in the constructor, so Execute uses that same
    /// instance even if the status's ServerData property is reassigned later.
    /// </summary>
    private readonly ServerData serverData;

    public RetryCommand(IRetryLogOnService retryLogOnService,
                        ServerStatus serverStatus)
    {
        this.retryLogOnService = retryLogOnService;
        this.serverStatus = serverStatus;
        serverData = serverStatus.ServerData;
    }

    public event EventHandler CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public void Execute(object parameter)
    {
        Log.Info("ControlEvent - Retry server {0}", serverData.AddressAndPort);
        // Not awaited; the retry service is responsible for running and reporting the attempt.
        retryLogOnService.RetryLogOnAndReportAsync(serverData).CrashOnFaulted();
    }

    public bool CanExecute(object parameter)
    {
        // True for thirteen listed failure codes, including ReconnectionFailed, NoContact and
        // ServerTooBusy; any other code, including credential and certificate states, disables the
        // retry.
        return serverStatus.StatusCode switch
        {
            var status when status.IsIn(
                ServerStatusCode.ReconnectionFailed,
                ServerStatusCode.LogOnCanceled,
                ServerStatusCode.NoContact,
                ServerStatusCode.NoServerResponse,
                ServerStatusCode.CommunicationFailure,
                ServerStatusCode.ResolveHostNameFailure,
                ServerStatusCode.NoLicenseChosen,
                ServerStatusCode.AlreadyConnected,
                ServerStatusCode.ServerMismatch,
                ServerStatusCode.ProtocolVersionMismatch,
                ServerStatusCode.ServerTooBusy,
                ServerStatusCode.NtlmRejectedAndHostnameWasUsed,
                ServerStatusCode.TemporaryUserProfile) => true,

            _ => false
        };
    }
}
