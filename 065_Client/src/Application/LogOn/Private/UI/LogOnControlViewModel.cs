using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Services;

namespace Client.Application.LogOn.Private.UI
{
    /// <summary>
    /// The log-on page: it shows one of its controls at a time (Content). A server given on the command line is
    /// connected to at once; otherwise the user chooses servers, the connecting control shows the progress, and a
    /// failure leads back to the credentials (for credential errors of a single server), to the multiple-failure
    /// control (several servers) or to the choice with the error shown. It ends when a log-on succeeds; the main
    /// window then shows the workspaces, and shows this page again after the last log-off.
    /// </summary>
    internal class LogOnControlViewModel : ViewModelBase, ILogOnControlViewModel
    {
        private readonly IChooseServerControlViewModel chooseServerControlViewModel;
        private readonly ICredentialsControlViewModel credentialsControlViewModel;
        private readonly IConnectingControlViewModel connectingControlViewModel;
        private readonly IMultipleLogOnFailedControlViewModel multipleLogOnFailedControlViewModel;
        private readonly IServerDataInitializer serverDataInitializer;
        private readonly ILogOnService logOnService;
        private bool isRunning;
        private bool hasUsedCommandLine;

        public LogOnControlViewModel(
            IChooseServerControlViewModel chooseServerControlViewModel,
            ICredentialsControlViewModel credentialsControlViewModel,
            IConnectingControlViewModel connectingControlViewModel,
            IMultipleLogOnFailedControlViewModel multipleLogOnFailedControlViewModel,
            IServerDataInitializer serverDataInitializer,
            ILogOnService logOnService)
        {
            this.chooseServerControlViewModel = chooseServerControlViewModel;
            this.credentialsControlViewModel = credentialsControlViewModel;
            this.connectingControlViewModel = connectingControlViewModel;
            this.multipleLogOnFailedControlViewModel = multipleLogOnFailedControlViewModel;
            this.serverDataInitializer = serverDataInitializer;
            this.logOnService = logOnService;
        }

        /// <summary>
        /// The control the page shows now.
        /// </summary>
        public IViewModelBase Content
        {
            get => Get<IViewModelBase>();
            private set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Shown again after the last log-off: the page starts over from the choice.
            if (!isRunning)
            {
                isRunning = true;
                RunAsync().CrashOnFaulted();
            }
        }

        private async Task RunAsync()
        {
            try
            {
                ChosenServers chosenServers = null;
                if (!hasUsedCommandLine)
                {
                    hasUsedCommandLine = true;
                    serverDataInitializer.TryGetInitialServerFromCommandLine(out chosenServers);
                }

                string errorMessage = null;
                string errorTooltip = null;
                ChosenServers lastChosenServers = null;

                while (true)
                {
                    if (chosenServers == null)
                    {
                        Content = chooseServerControlViewModel;
                        chosenServers = await chooseServerControlViewModel.GetResultAsync(lastChosenServers, errorMessage, null, errorTooltip);
                        errorMessage = null;
                        errorTooltip = null;
                    }

                    lastChosenServers = chosenServers;
                    Log.Info("Log on: {0}", chosenServers);

                    using (var cts = new CancellationTokenSource())
                    {
                        Content = connectingControlViewModel;
                        connectingControlViewModel.DisplayProgress(cts, chosenServers);

                        List<LogOnResult> results;
                        try
                        {
                            results = await LogOnAsync(chosenServers, cts.Token);
                        }
                        catch (OperationCanceledException)
                        {
                            chosenServers = null;
                            continue;
                        }

                        if (results.Any(result => result.ResultCode == LogOnResultCode.Success))
                        {
                            return;
                        }

                        if (chosenServers.IsSingleServer())
                        {
                            var result = results.Single();
                            if (result.ResultCode == LogOnResultCode.CredentialsMismatch || result.ResultCode == LogOnResultCode.CredentialsMissing)
                            {
                                Content = credentialsControlViewModel;
                                var credentials = await credentialsControlViewModel.GetResultAsync(chosenServers, LogOnErrors.ToMessage(result), LogOnErrors.ToTooltip(result));
                                chosenServers = credentials.ShouldChangeServer ? null : credentials.ChosenServers;
                                continue;
                            }

                            errorMessage = LogOnErrors.ToMessage(result);
                            errorTooltip = LogOnErrors.ToTooltip(result);
                            chosenServers = null;
                            continue;
                        }

                        Content = multipleLogOnFailedControlViewModel;
                        var failed = await multipleLogOnFailedControlViewModel.GetResultAsync(results);
                        if (!failed.ShouldRetry)
                        {
                            chosenServers = null;
                        }
                    }
                }
            }
            finally
            {
                isRunning = false;
            }
        }

        private async Task<List<LogOnResult>> LogOnAsync(ChosenServers chosenServers, CancellationToken ct)
        {
            var servers = Converter.ToServerConnectData(chosenServers.ServerData).ToList();
            if (chosenServers.IsSingleServer())
            {
                return new List<LogOnResult> { await logOnService.LogOnAsync(servers.Single(), ct) };
            }

            var results = new List<LogOnResult>();
            var partialResult = new Telvonex.Core.Threading.Progress<LogOnResult>(result =>
            {
                lock (results)
                {
                    results.Add(result);
                }

                connectingControlViewModel.HandlePartialResult(result);
            });
            await logOnService.LogOnAsync(servers, servers.FirstOrDefault()?.ExpectedServerId ?? ServerId.Empty, partialResult, ct);
            return results;
        }
    }
}
