/*
 * Lets the user trust, in one step, the certificates of all servers waiting for a first trust
 * decision, then retries their log-ons. CanExecute and Execute select rows with the same
 * predicate. After a Yes, each still-waiting server's endpoint is pinned to its certificate's
 * SHA-256 hash, and the selected servers are retried together.
 */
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

namespace Client.Application.LogOn.Private.Status.Commands;

internal class TrustAllCommand : ITrustAllCommand
{
    private readonly ICertificatePinningService certificatePinningService;
    private readonly IRetryLogOnService retryLogOnService;
    private readonly IViewService viewService;
    private readonly IViewModelBase owner;
    private readonly ICollection<IStatusItemViewModel> statusItemViewModels;

    public TrustAllCommand(ICertificatePinningService certificatePinningService,
                           IRetryLogOnService retryLogOnService,
                           IViewService viewService,
                           IViewModelBase owner,
                           ICollection<IStatusItemViewModel> statusItemViewModels)
    {
        this.certificatePinningService = certificatePinningService;
        this.retryLogOnService = retryLogOnService;
        this.viewService = viewService;
        this.owner = owner;
        this.statusItemViewModels = statusItemViewModels;
    }

    /// <summary>
    /// Tied to RequerySuggested so WPF re-evaluates enablement as row statuses change.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object parameter)
    {
        // Only enabled when more than one server is waiting: with 0 or 1 waiting rows it returns
        // false.
        int serversWaitingForTrustCount = statusItemViewModels.Count(IsWaitingForTrust);
        return serversWaitingForTrustCount > 1;
    }

    public void Execute(object parameter)
    {
        // Materialized once, so the count in the message matches the list that is then trusted and
        // retried.
        IList<IStatusItemViewModel> affectedServers = statusItemViewModels
            .Where(IsWaitingForTrust)
            .ToList();

        // The count is inserted into the resource text with the invariant culture. Example: three
        // waiting servers fill the placeholder with 3. Any answer but Yes does nothing.
        if (viewService.ShowMessageBox(owner,
                                       string.Format(CultureInfo.InvariantCulture, Resources.TrustAllCommand_Confirmation_Message, affectedServers.Count),
                                       Resources.TrustAllCommand_Confirmation_Header,
                                       MessageBoxButton.YesNo,
                                       MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            TrustAllServersAndRetryLogOn(affectedServers);
        }
    }

    private void TrustAllServersAndRetryLogOn(IList<IStatusItemViewModel> affectedServers)
    {
        // Pinning happens before the retry so that the new log-on attempts can find the pinned
        // certificates.
        TrustAllServers(affectedServers);
        IList<ServerData> serversToRetry = affectedServers.Select(s => s.ServerStatus.ServerData).ToList();
        // Every selected server is retried, including ones whose pinning was skipped below.
        retryLogOnService.RetryLogOnAndReportAsync(serversToRetry).CrashOnFaulted();
    }

    private void TrustAllServers(IEnumerable<IStatusItemViewModel> viewModels)
    {
        // The status is checked again here, so a row that left CertificateFirstTrust after the
        // confirmation is not pinned, though it is still retried.
        foreach (IStatusItemViewModel viewModel in viewModels.Where(IsCertificateFirstTrust))
        {
            // Null-conditional access means a missing ServerData or missing details both land in
            // the null branch.
            CertificateValidationDetails details = viewModel.ServerStatus?.ServerData?.CertificateValidationDetails;
            if (details == null)
            {
                // Without details there is no endpoint or hash to pin, so the row is only logged.
                Log.Info($"Incomplete {nameof(CertificateValidationDetails)} on {nameof(ServerData)} for {viewModel.AddressAndPort} "
                         + $"in order to continue trust server {viewModel.AddressAndPort}. Continuing without pinning it.");
            }
            else
            {
                // Replaces any existing pin for that endpoint with this certificate's hash.
                certificatePinningService.AddOrReplace(details.DnsEndPoint, details.Sha256Hash);
            }
        }
    }

    /// <summary>
    /// Kept apart from IsCertificateFirstTrust, but it currently applies exactly the same test.
    /// </summary>
    private static bool IsWaitingForTrust(IStatusItemViewModel statusItemViewModel)
    {
        return IsCertificateFirstTrust(statusItemViewModel);
    }

    private static bool IsCertificateFirstTrust(IStatusItemViewModel statusItemViewModel)
    {
        return statusItemViewModel.ServerStatus.StatusCode == ServerStatusCode.CertificateFirstTrust;
    }
}
