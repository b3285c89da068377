/*
 * Backs the secure remote access settings page for one selected server. OnLoaded and ChangeServer
 * first decide whether the setting may be edited, then start a background load of the enabled
 * state and of whether an account exists; OnUnloaded cancels that load. The enable and disable
 * commands run the facade call inside a progress dialog. They turn a non-success result into a
 * warning box with a telemetry name. On success they flip IsRemoteAccessEnabled locally; otherwise
 * they reload the state from the server. All of this reads the serverId field, and loads do
 * nothing while it is Empty.
 */
using System;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using CA.Core.Processes;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.RemoteAccess;
using WindowsClientApi.Common.RemoteAccess.Dtos;

namespace Client.Configuration.ConnectedServices.RemoteAccess
{
    internal class RemoteAccessViewModel : ViewModelBase
    {
        private const string TermsOfUse = "https://www.vendor.example/subscriptions/station/#/terms/secure-remote-access";

        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly IRemoteAccessFacade remoteAccessFacade;
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly IProcessService processService;

        /// <summary>
        /// Starts as Empty, so OnLoaded loads nothing until ChangeServer supplies a real id.
        /// </summary>
        private ServerId serverId = ServerId.Empty;
        /// <summary>
        /// Source for the load currently running; Update and OnUnloaded cancel and dispose it, so
        /// at most one is held at a time.
        /// </summary>
        private CancellationTokenSource? updateCts;

        public RemoteAccessViewModel(
            IProgressService progressService,
            IViewService viewService,
            IServerInformationService serverInformationService,
            IRemoteAccessFacade remoteAccessFacade,
            IMyTelvonexFacade myTelvonexFacade,
            IProcessService processService)
        {
            this.progressService = progressService;
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.remoteAccessFacade = remoteAccessFacade;
            this.myTelvonexFacade = myTelvonexFacade;
            this.processService = processService;

            ShowTermsOfUseCommand = new RelayCommand(ShowTermsOfUse);
            EnableRemoteAccessCommand = new RelayCommandAsync(EnableRemoteAccessAsync);
            DisableRemoteAccessCommand = new RelayCommandAsync(DisableRemoteAccessAsync);
        }

        /// <summary>
        /// Static, so it serves both as the progress dialog title and as the only text offered to
        /// filtering.
        /// </summary>
        public static string Title => Resources.SecureRemoteAccess;

        public ICommand ShowTermsOfUseCommand { get; }

        public ICommand EnableRemoteAccessCommand { get; }

        public ICommand DisableRemoteAccessCommand { get; }

        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsRemoteAccessEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsMyTelvonexAccountExisting
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool CanEditRemoteAccess
        {
            get => Get<bool>();
            set => Set(value);
        }

        public static object[] GetFilterableObjects() => new object[] { Title };

        /// <summary>
        /// The page is offered only to users with the system management permission; no other
        /// permission is consulted.
        /// </summary>
        public static bool HasAccess(WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // The edit flag is refreshed before the load starts, so the commands' availability
            // does not wait on the remote calls.
            UpdateCanEditRemoteAccess();

            Update();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Stops any load still in flight when the page leaves the screen; null means none was
            // started or it was already cleared.
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }
        }

        public void ChangeServer(ServerId id)
        {
            // Selecting the server already shown is a no-op, so the running load is not cancelled
            // and restarted.
            if (id == serverId)
            {
                return;
            }

            serverId = id;

            UpdateCanEditRemoteAccess();

            Update();
        }

        public void UpdateMyTelvonexAccount(MyTelvonexAccountDto dto)
        {
            IsMyTelvonexAccountExisting = dto != null;
        }

        private void UpdateCanEditRemoteAccess()
        {
            // With no server chosen, the flag keeps whatever value it had.
            if (serverId == ServerId.Empty)
            {
                return;
            }

            var server = serverInformationService.TryGetServerInformation(serverId);
            if (server is null)
            {
                // A server id with no known information disables editing rather than guessing.
                CanEditRemoteAccess = false;
                return;
            }

            // Cannot disable/enable secure remote access on the remote access server
            CanEditRemoteAccess = !server.IsRemoteAccessServer;
        }

        private async Task EnableRemoteAccessAsync()
        {
            // The lambda runs inside the progress display and returns true only for Success; any
            // exception is reported through the generic error message registered below.
            var task = progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.RemoteAccessDialog_EnableProgress;

                // Errors that only can be caused by exceptions are handled in this code generically
                model.AddErrorMessage<Exception>(Resources.RemoteAccessDialog_EnableFailed);

                var result = await remoteAccessFacade.EnableRemoteAccessAsync(serverId, ct);
                // Known failure results get a specific warning; results with no mapping fall
                // through silently and only yield false.
                if (TryGetErrorMessage(result, out var message, out var telemetryName))
                {
                    ShowWarningMessage(message, model, telemetryName);
                }
                return result == RemoteAccessResultDto.Success;
            }, UserInteractionTelemetryResources.EnablingSecureRemoteAccess);

            task.CrashOnFaulted();

            // On success the local flag is set without a reload; on failure Update re-reads the
            // real state from the server.
            if (await task)
            {
                IsRemoteAccessEnabled = true;
            }
            else
            {
                Update();
            }
        }

        /// <summary>
        /// Mirror of EnableRemoteAccessAsync with the disable call, texts and telemetry; success
        /// sets the flag to false.
        /// </summary>
        private async Task DisableRemoteAccessAsync()
        {
            var task = progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.RemoteAccessDialog_DisableProgress;

                // Errors that only can be caused by exceptions are handled in this code generically
                model.AddErrorMessage<Exception>(Resources.RemoteAccessDialog_DisableFailed);

                var result = await remoteAccessFacade.DisableRemoteAccessAsync(serverId, ct);
                if (TryGetErrorMessage(result, out var message, out var telemetryName))
                {
                    ShowWarningMessage(message, model, telemetryName);
                }
                return result == RemoteAccessResultDto.Success;
            }, UserInteractionTelemetryResources.DisablingSecureRemoteAccess);

            task.CrashOnFaulted();

            if (await task)
            {
                IsRemoteAccessEnabled = false;
            }
            else
            {
                Update();
            }
        }
        /// <summary>
        /// Called from inside the progress callback, so the progress display is hidden first and
        /// the warning box then carries the telemetry name chosen by TryGetErrorMessage.
        /// </summary>
        private void ShowWarningMessage(string message, IProgressViewModel model, string telemetryName)
        {
            model.Hide();
            viewService.ShowMessageBoxWithTelemetry(
                this,
                message,
                Resources.SecureRemoteAccess,
                MessageBoxButton.OK,
                MessageBoxImage.Warning,
                telemetryName);
        }

        /// <summary>
        /// Maps a facade result to warning text and a telemetry name; returns false, with a null
        /// message and empty name, when there is nothing to report.
        /// </summary>
        private bool TryGetErrorMessage(RemoteAccessResultDto result, out string? message, out string telemetryName)
        {
            switch (result)
            {
                case RemoteAccessResultDto.Failure:
                    // IsRemoteAccessEnabled still holds the state from before the command, because
                    // the commands change it only after success. While enabling it is false, so
                    // the enable-failed text and telemetry are chosen; while disabling it is true,
                    // so the disable texts are chosen.
                    message = IsRemoteAccessEnabled ? Resources.RemoteAccessDialog_DisableFailed : Resources.RemoteAccessDialog_EnableFailed;
                    telemetryName = IsRemoteAccessEnabled ? UserInteractionTelemetryResources.FailedToDisableRemoteAccess : UserInteractionTelemetryResources.FailedToEnableRemoteAccess;
                    return true;

                case RemoteAccessResultDto.InvalidCredentials:
                // A seal failure is reported to the user exactly like bad credentials.
                case RemoteAccessResultDto.InvalidSeal:
                    message = Resources.RemoteAccessDialog_InvalidCredentials;
                    telemetryName = UserInteractionTelemetryResources.InvalidCredentials;
                    return true;

                case RemoteAccessResultDto.ExpiredSession:
                    message = Resources.RemoteAccessDialog_ExpiredSession;
                    telemetryName = UserInteractionTelemetryResources.SecureAccessSessionExpired;
                    return true;

                case RemoteAccessResultDto.NoContact:
                    message = Resources.RemoteAccessDialog_NoContact_Pro;
                    telemetryName = UserInteractionTelemetryResources.NoContactWithTelvonexWebService;
                    return true;

                case RemoteAccessResultDto.AccountChanged:
                    message = Resources.RemoteAccessDialog_MyTelvonexAccountHasChanged;
                    telemetryName = UserInteractionTelemetryResources.AccountChangedByOtherClient;
                    return true;

                // Success and any result not listed above lead here.
                default:
                    message = null;
                    telemetryName = string.Empty;
                    return false;
            }
        }

        private void Update()
        {
            // A newer request replaces the older one, whose token is cancelled first.
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            // Cancelling happens before this check, so switching to Empty still stops a load in
            // progress.
            if (serverId == ServerId.Empty)
            {
                return;
            }

            // The id is passed by value into UpdateAsync, so a later ChangeServer does not alter
            // the server this run queries.
            updateCts = new CancellationTokenSource();

            UpdateAsync(serverId, updateCts.Token).CrashOnFaulted();
        }

        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            try
            {
                IsLoading = true;

                // Read first because the account flag below depends on it.
                IsRemoteAccessEnabled = await remoteAccessFacade.IsRemoteAccessEnabledAsync(id, ct);

                var myTelvonexAccountDto = await myTelvonexFacade.GetMyTelvonexAccountAsync(id, ct);
                // Enabled remote access counts as an existing account; for example, a null account
                // with remote access enabled still gives true.
                IsMyTelvonexAccountExisting = myTelvonexAccountDto != null || IsRemoteAccessEnabled;
            }
            catch (OperationCanceledException)
            {
                // Ignore
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Other non-fatal errors are logged as warnings and the previous property values
                // are kept.
                Log.Warn(e);
            }
            finally
            {
                // Runs for success, cancellation and logged errors alike, so the loading indicator
                // is always cleared by the run that ends.
                IsLoading = false;
            }
        }

        private void ShowTermsOfUse()
        {
            // Hands the fixed terms-of-use address to the process service; the result of TryOpen
            // is not checked.
            processService.TryOpen(new Uri(TermsOfUse));
        }
    }
}
