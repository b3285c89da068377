/*
 * Runs the new-connection flow: it creates a dialog view model seeded with the last saved local
 * server data, shows the connection dialog and tries to log on to the chosen server, reopening the
 * dialog after each failed attempt until a log on succeeds or the user cancels. A log on may first
 * prompt for credentials, then runs under a progress view and reacts to the result code. Success
 * updates the server data and server lists, credential errors reopen the credentials prompt, a
 * first-seen certificate shows a trust dialog, and other codes show a message box. Only after a
 * success is the dialog's local server data written back to settings and saved.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.LogOn.Private.NewConnection;
using Client.Application.LogOn.Services;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using Client.Common.SecureRemoteAccessV2.Proxy.Private;
using Application = System.Windows.Application;

namespace Client.Application.LogOn.Private
{
    using Settings = Client.Properties.Settings;
    [SingleInstance]
    internal class NewConnectionDialogService : INewConnectionDialogService
    {
        private readonly IServerListService _serverListService;
        private readonly IViewService _viewService;
        private readonly ICertificateDialogService _certificateDialogService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly ILogOnService _logOnService;
        private readonly IProgressService _progressService;
        private readonly IProxyService _proxyService;
        /// <summary>
        /// Invoked once per ShowNewConnectionDialogAsync call to get the view model used for that
        /// whole dialog session.
        /// </summary>
        private readonly Func<INewConnectionDialogViewModel> _newConnectionDialogViewModelProvider;

        public NewConnectionDialogService(
            IServerListService serverListService,
            ILogOnService logOnService,
            IProgressService progressService,
            IViewService viewService,
            ICertificateDialogService certificateDialogService,
            IApplicationSettingsService applicationSettingsService,
            IProxyService proxyService,
            Func<INewConnectionDialogViewModel> newConnectionDialogViewModelProvider)
        {
            _serverListService = serverListService;
            _logOnService = logOnService;
            _progressService = progressService;
            _viewService = viewService;
            _certificateDialogService = certificateDialogService;
            _applicationSettingsService = applicationSettingsService;
            _proxyService = proxyService;
            _newConnectionDialogViewModelProvider = newConnectionDialogViewModelProvider;
        }

        /// <summary>
        /// owner must not be null. If the user cancels, the stored last-login data is left
        /// untouched.
        /// </summary>
        public async Task ShowNewConnectionDialogAsync(IViewModelBase owner)
        {
            Parameter.RequiresNotNull(owner);

            var newConnectionDialogViewModel = _newConnectionDialogViewModelProvider();
            // Pre-fills the dialog with the local server data stored after the previous successful
            // connection.
            newConnectionDialogViewModel.LocalServerData = Settings.Default.LastLogin_LocalServerData;

            if (await ShowDialogAndLogOnAsync(owner, newConnectionDialogViewModel))
            {
                Settings.Default.LastLogin_LocalServerData = newConnectionDialogViewModel.LocalServerData;
                _applicationSettingsService.Save();
            }
        }

        /// <summary>
        /// Returns true only after a successful log on and false only when the user cancels the
        /// connection dialog. Every failed log on, including a cancelled credentials prompt, loops
        /// back and shows the same view model again, so the user's entries stay in the dialog
        /// between attempts.
        /// </summary>
        private async Task<bool> ShowDialogAndLogOnAsync(IViewModelBase owner, INewConnectionDialogViewModel newConnectionDialogViewModel)
        {
            bool logOnSucceeded;
            do
            {
                // ShowDialog returns a nullable bool, and null is treated like false, as a cancel.
                if (!(_viewService.ShowDialog<NewConnectionDialog>(owner, newConnectionDialogViewModel) ?? false))
                {
                    // User closed dialog with cancel. No more action required.
                    return false;
                }

                var serverData = newConnectionDialogViewModel.TryGetServerDataFromDialog();

                // When saved credentials are selected, the credentials prompt is skipped and the
                // dialog's server data is used as is.
                var isAskingForCredentials = !newConnectionDialogViewModel.IsSavedCredentialsSelected;
                logOnSucceeded = await LogOnToServerAsync(owner, serverData, isAskingForCredentials);

                // If the user decided to logon we're done, otherwise show connection dialog.
            } while (logOnSucceeded == false);

            return true;
        }

        /// <summary>
        /// Logs on to server, asking for credentials if required.
        /// </summary>
        private async Task<bool> LogOnToServerAsync(IViewModelBase owner, ServerData serverData, bool isAskingForCredentials)
        {
            // A cancelled credentials prompt returns false before any connection attempt, which
            // sends the caller back to the connection dialog.
            if (isAskingForCredentials)
            {
                if (!ShowCredentialsDialog(owner, serverData))
                {
                    return false;
                }
            }

            if (!serverData.HasCredentials)
            {
                // When the user does not provide credentials, we need to use windows authentication.
                // We're only interested in having a logged on user for vms server, so don't save
                // credentials but just skip the password & username
                serverData.IsUsingCurrentUser = true;
            }

            // connected becomes true only in the Success branch. shouldRetry is reset on each pass
            // and set only after the user confirms new credentials or trusts a certificate, so
            // every other outcome ends the loop.
            var connected = false;
            bool shouldRetry;

            do
            {
                shouldRetry = false;
                // Rebuilt on every pass so that each attempt uses the current state of serverData,
                // including changes made by a retry prompt.
                var connectData = serverData.ToServerConnectDataWithoutServerId();

                // The delegate sets the progress view's title, message and an error text shown for
                // any exception, then runs the log on with the progress view's cancellation token.
                var logOnResult = await _progressService.ShowProgressWithTelemetryAsync(
                    owner,
                    (model, ct) =>
                    {
                        model.Title = Resources.NewConnection_Title;
                        model.Message = Resources.LogOnProgress_Description;
                        model.AddErrorMessage<Exception>(Resources.ProgressErrorMessage_CommunicationError_Pro);

                        return _logOnService.LogOnAsync(connectData, ct);
                    },
                    UserInteractionTelemetryResources.ConnectingToServer);

                // A null result goes to the else branch. For a Secure Remote Access v2 server it
                // then asks the proxy service to stop proxying the target, and a failure there is
                // only logged; the loop then ends with connected false.
                if (logOnResult != null)
                {
                    switch (logOnResult.ResultCode)
                    {
                        case LogOnResultCode.NoLicenseChosen:
                            // Inside the switch, continue jumps to the while check, and because
                            // shouldRetry is still false this ends the loop unsuccessfully; the
                            // same applies to the other continue statements below.
                            continue;

                        case LogOnResultCode.Success:
                            // Copies the server id and name returned by the log on into serverData
                            // before the server lists are updated with it.
                            UpdateServerData(serverData, logOnResult);

                            _serverListService.UpdateServerListsAfterLogOn(serverData);
                            connected = true;
                            break;

                        case LogOnResultCode.CredentialsMismatch:
                        case LogOnResultCode.CredentialsMissing:
                            {
                                var headline = Resources.InvalidCredentials;
                                var errorMessage = Resources.InvalidCredentials_Detailed;

                                // The headline fills the errorMessage parameter and the detailed
                                // text fills errorTooltip. Confirming retries the log on, while
                                // cancelling ends it unsuccessfully.
                                if (!ShowCredentialsDialog(owner,
                                    serverData,
                                    headline,
                                    errorMessage))
                                {
                                    continue;
                                }

                                shouldRetry = true;
                                break;
                            }

                        case LogOnResultCode.CertificateFirstTrust:
                            {
                                var certificateValidationDetails = logOnResult.CertificateValidationDetails;

                                // Accepting the certificate retries the log on; declining ends it
                                // unsuccessfully.
                                if (!_certificateDialogService.ShowAndProcessFirstTrustDialog(owner, certificateValidationDetails))
                                {
                                    continue;
                                }

                                shouldRetry = true;
                                break;
                            }

                        default:
                            // Any other result code shows an information box with text built from
                            // the result, and the result code is appended to the telemetry
                            // identifier.
                            _viewService.ShowMessageBoxWithTelemetry(
                                owner,
                                LogOnErrors.ToMessage(logOnResult),
                                Resources.NewConnection_Title,
                                MessageBoxButton.OK,
                                MessageBoxImage.Information,
                                UserInteractionTelemetryResources.NewConnection + logOnResult.ResultCode);
                            break;
                    }
                }
                else if (serverData.IsRemoteAccessV2Server && !await _proxyService.StopProxyingTargetAsync(serverData.InventoryId))
                {
                    Log.Warn($"Failed to disconnect Telvonex Secure Remote Access v2 proxy for failed log on attempt {serverData.InventoryId}");
                }
            } while (shouldRetry);

            return connected;
        }

        /// <summary>
        /// Returns true only when the dialog returns true, and null or false is logged as a cancel.
        /// Both error strings are null for the first, unprompted request.
        /// </summary>
        private bool ShowCredentialsDialog(IViewModelBase owner, ServerData serverData, string errorMessage = null, string errorTooltip = null)
        {
            Log.Info("Asking for credentials");
            var serverCredentialsDialogModel = new ServerCredentialsDialogViewModel(serverData, errorMessage, errorTooltip);

            var result = _viewService.ShowDialog<ServerCredentialsDialog>(owner, serverCredentialsDialogModel);

            if (!(result ?? false))
            {
                Log.Info("Log on canceled by user");
            }

            return result ?? false;
        }

        /// <summary>
        /// Only the server id and name are taken from the log on result.
        /// </summary>
        private static void UpdateServerData(ServerData serverData, LogOnResult logOnResult)
        {
            serverData.ServerId = logOnResult.ServerId;
            serverData.Name = logOnResult.Name;
        }
    }
}
