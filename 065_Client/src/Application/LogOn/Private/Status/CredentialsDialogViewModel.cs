/*
 * Backs the credentials dialog for one server. It is seeded from that server's stored data,
 * collects a user name, password and three options, and on OK retries the log on to that server
 * behind a progress display. A credentials failure returns false with an inline error, and any
 * other failure is shown in a message box before returning true. After a success with the
 * all-servers option checked, the same credentials are copied onto every server whose status shows
 * a credentials problem, and those servers are retried without waiting.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;

using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;

using Client.Application.LogOn.Services;
using Client.Common.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;

namespace Client.Application.LogOn.Private.Status
{
    internal class CredentialsDialogViewModel : DialogViewModelBase, ICredentialsDialogViewModel
    {
        private readonly IRetryLogOnService retryLogOnService;
        private readonly IServerStatusService serverStatusService;
        private readonly IProgressService progressService;
        /// <summary>
        /// ServerData is a reference type, so UpdateServerDataFromDialog writes into this same
        /// object that the ServerStatus exposes.
        /// </summary>
        private readonly ServerData serverData;
        private readonly IViewService viewService;

        public CredentialsDialogViewModel(IRetryLogOnService retryLogOnService, ServerStatus serverStatus, IServerStatusService serverStatusService, IProgressService progressService, IViewService viewService)
        {
            this.retryLogOnService = retryLogOnService;
            this.serverStatusService = serverStatusService;
            this.progressService = progressService;
            this.viewService = viewService;
            serverData = serverStatus.ServerData;

            RegisterValidators();

            UserName = serverData.UserName;
            Password = serverData.Password;
            IsCurrentWindowUserSelected = serverData.IsUsingCurrentUser;
            IsSavedCredentialsSelected = serverData.IsSavingCredentials;
            // The apply-to-all option starts checked, and the inline error stays hidden until a
            // credentials failure is reported.
            IsDoForAllServersSelected = true;
            ShowErrorMessage = false;
        }

        public string ErrorMessage
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public string UserName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Password
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool IsCurrentWindowUserSelected
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsSavedCredentialsSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsDoForAllServersSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool ShowErrorMessage
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Retries the single server first. The batch update only runs after that retry succeeds.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            Log.Info("ControlEvent - Retrying log on with new credentials");
            var result = await progressService.ShowProgressWithTelemetryAsync(
                this,
                (model, ct) =>
                {
                    model.Title = Resources.CredentialsDialog_Title;
                    model.Message = Resources.LogOnProgress_Description;
                    return RetryLogOnToASingleServerAsync(serverData);
                },
                UserInteractionTelemetryResources.ConnectingToServer);

            // A null result returns false without showing any message.
            if (result == null)
            {
                return false;
            }

            if (result.ResultCode != LogOnResultCode.Success)
            {
                // Credentials errors stay inside the dialog: the message is shown inline and false
                // is returned.
                if (HasCredentialsError(result))
                {
                    ErrorMessage = LogOnErrors.ToMessage(result);
                    ShowErrorMessage = true;
                    return false;
                }
                // Other failures, for example NoContact, are reported in a message box, and the
                // method still returns true.
                viewService.ShowMessageBoxWithTelemetry(this, LogOnErrors.ToMessage(result), Resources.CredentialsDialog_Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.EnterCredentials);
                return true;
            }

            if (IsDoForAllServersSelected)
            {
                // ToList fixes the set of servers from the statuses as they stand at this moment,
                // before any of them is changed or retried.
                var serversWithMissingCredentials = serverStatusService.GetAllServerStatuses().Values.Where(HasCredentialsError).Select(serverStatus => serverStatus.ServerData).ToList();
                foreach (var serverToUpdate in serversWithMissingCredentials)
                {
                    UpdateServerDataFromDialog(serverToUpdate);
                }
                // The batch retry is not awaited, so this method returns true while those log ons
                // may still be running.
                retryLogOnService.RetryLogOnAndReportAsync(serversWithMissingCredentials).CrashOnFaulted();
            }

            return true;
        }

        /// <summary>
        /// The dialog's values are copied into the server data first, so the retry uses what was
        /// entered.
        /// </summary>
        private async Task<LogOnResult> RetryLogOnToASingleServerAsync(ServerData data)
        {
            UpdateServerDataFromDialog(data);
            return await retryLogOnService.RetryLogOnAndReportAsync(data);
        }

        private void UpdateServerDataFromDialog(ServerData data)
        {
            // Only update credentials when saved to user or privately, not when using current user
            if (!IsCurrentWindowUserSelected)
            {
                data.UserNameAndDomain = UserName;
                data.Password = Password;
            }

            // Unlike the user name and password, the two option flags are written in every case.
            data.IsSavingCredentials = IsSavedCredentialsSelected;
            data.IsUsingCurrentUser = IsCurrentWindowUserSelected;
        }

        /// <summary>
        /// The user-name validator applies only while the current-Windows-user option is off.
        /// </summary>
        private void RegisterValidators()
        {
            RegisterValidators(
                () => UserName,
                () => !IsCurrentWindowUserSelected,
                new ServerCredentialsUserNameValidation()
                );
        }

        /// <summary>
        /// Status-based check used to pick servers for the batch. Unlike the result-based check
        /// below, it includes CredentialsMissing.
        /// </summary>
        private static bool HasCredentialsError(ServerStatus server)
        {
            return (server.StatusCode == ServerStatusCode.CredentialsMismatch || server.StatusCode == ServerStatusCode.CredentialsMissing || server.StatusCode == ServerStatusCode.AccessDenied);
        }

        /// <summary>
        /// Result-based check for the single retry. It omits CredentialsMissing, so a
        /// missing-credentials result goes down the message-box path instead of the inline error.
        /// </summary>
        private static bool HasCredentialsError(LogOnResult result)
        {
            return (result.ResultCode == LogOnResultCode.CredentialsMismatch || result.ResultCode == LogOnResultCode.AccessDenied);
        }

    }
}
