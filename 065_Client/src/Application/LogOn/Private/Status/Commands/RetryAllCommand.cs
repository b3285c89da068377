/*
 * Retries log-on for every server row whose own retry command is currently enabled. The per-row
 * RetryCommand.CanExecute is the single rule for which servers qualify, both for enabling this
 * command and for choosing its targets.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Application.LogOn.Private.Commands;
using Client.Application.LogOn.Private.Status.ListPresentation;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.Status.Commands;

internal class RetryAllCommand : CommandBase, IRetryAllCommand
{
    private readonly IRetryLogOnService retryLogOnService;
    private readonly ICollection<IStatusItemViewModel> statusItemViewModels;

    public RetryAllCommand(IRetryLogOnService retryLogOnService,
                           ICollection<IStatusItemViewModel> statusItemViewModels)
    {
        this.retryLogOnService = retryLogOnService;
        this.statusItemViewModels = statusItemViewModels;
    }

    public override void Execute(object parameter)
    {
        Log.Info("ControlEvent - Retry all");
        // Filters again at click time rather than reusing the CanExecute result, so only rows
        // still retryable are sent. Example: rows in NoContact, LoggedOff and ServerTooBusy yield
        // two servers.
        List<ServerData> serversToRetry = statusItemViewModels
            .Where(viewModel => viewModel.RetryCommand.CanExecute(null))
            .Select(viewModel => viewModel.ServerStatus.ServerData)
            .ToList();

        // Fire-and-forget: the retry runs in the background after Execute returns.
        retryLogOnService.RetryLogOnAndReportAsync(serversToRetry).CrashOnFaulted();
    }

    public override bool CanExecute(object parameter)
    {
        // False for an empty collection, so the command is disabled when no rows exist.
        return statusItemViewModels.Any(vm => vm.RetryCommand.CanExecute(null));
    }
}
