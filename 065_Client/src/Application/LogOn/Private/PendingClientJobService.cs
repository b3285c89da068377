/*
 * Warns before logging off when client-side jobs are still pending, and cancels such jobs on the
 * given servers. The public overloads count scheduler tasks that target any of the given server
 * ids and pass the count to a private method. That method returns true without asking when the
 * count is zero; otherwise it shows a yes/no message box and returns true only on Yes. Cancelling
 * starts one cancel call per server and waits for all of them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Jobs;
using Client.Common;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Application.LogOn.Private
{
    [SingleInstance]
    internal class PendingClientJobService : IPendingClientJobService
    {
        private readonly IJobService _jobService;
        private readonly IClientJobScheduler _jobScheduler;
        private readonly IViewService _viewService;
        private readonly IProductNames _productNames;

        public PendingClientJobService(IJobService jobService, IClientJobScheduler jobScheduler, IViewService viewService, IProductNames productNames)
        {
            _jobService = jobService;
            _jobScheduler = jobScheduler;
            _viewService = viewService;
            _productNames = productNames;
        }

        public bool ShowPendingClientJobWarning(IViewModelBase owner, IList<ServerId> serverIds)
        {
            return ShowPendingClientJobWarning(owner, null, serverIds);
        }

        public bool ShowPendingClientJobWarning(IViewModelBase owner, IProgressViewModel model, IList<ServerId> serverIds)
        {
            // A task counts once even if it targets several listed servers; for tasks on {A},
            // {A,B} and {C} with serverIds {A,B}, the count is 2.
            var pendingJobsCount = _jobScheduler.Tasks.Count(t => t.ServerIds.Any(serverIds.Contains));
            Log.Info("Client about to log off from {0} servers with {1} pending client side jobs.", serverIds.Count, pendingJobsCount);
            return ShowPendingClientJobWarning(owner, model, pendingJobsCount);
        }

        /// <summary>
        /// All calls are started before awaiting. Awaiting WhenAll waits for every call and then
        /// rethrows the first failure, which is logged at debug level and swallowed if non-fatal,
        /// so the caller carries on.
        /// </summary>
        public async Task CancelPendingClientJobsAsync(IList<ServerId> serverIds)
        {
            try
            {
                var logOns = serverIds
                    .Select(id => _jobService.CancelJobsWithClientTasksAsync(id, CancellationToken.None))
                    .ToList();
                await Task.WhenAll(logOns);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Debug(ex.Message);
            }
        }

        private bool ShowPendingClientJobWarning(IViewModelBase owner, IProgressViewModel model, int pendingJobsCount)
        {
            if (pendingJobsCount == 0)
                return true;

            string message;
            // Resource texts pass through Regex.Unescape so escape sequences stored in them, such
            // as \n, become real characters; the plural text gets the count inserted using the
            // current culture.
            if (pendingJobsCount == 1)
                message = Regex.Unescape(Resources.LongRunningJob_OneClientJobNotFinished);
            else
                message = string.Format(CultureInfo.CurrentCulture, Regex.Unescape(Resources.LongRunningJob_ManyClientJobsNotFinished), pendingJobsCount);

            // A supplied progress view is hidden while the question is open and shown again
            // afterwards, so it does not cover the message box.
            model?.Hide();
            var result = _viewService.ShowMessageBoxWithTelemetry(
                owner,
                message,
                _productNames.ClientProductName,
                MessageBoxButton.YesNo,
                MessageBoxImage.Information,
                UserInteractionTelemetryResources.LoggingOfWillCancelTasks);
            model?.Show();

            Log.Info("User answered {0} on question whether to log off", result);

            return result == MessageBoxResult.Yes;
        }
    }
}
