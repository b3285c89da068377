/*
 * View model for the account settings page: it loads the account stored for the selected server,
 * lets the user edit user name and password, and applies the change after checking it.
 * ChangeServer and OnLoaded start a cancellable load through Update, which fills UserName and
 * shows a placeholder password instead of the stored one; OnUnloaded cancels it. ApplyCommand runs
 * ApplyAsync under a progress display, which refuses changes while remote access is on, removes
 * the account when both fields are empty, and otherwise stores the credentials only after the
 * verifier returns Ok.
 */
using System;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Processes;
using CA.Core.Properties;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.MyTelvonex;
using Client.Properties;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.RemoteAccess;

namespace Client.Configuration.ConnectedServices.MyTelvonex
{
    internal class MyTelvonexAccountViewModel : ViewModelBase
    {
        #region Fields

        private readonly IServerInformationService serverInformationService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IMyTelvonexAccountVerifier myTelvonexAccountVerifier;
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly IRemoteAccessFacade remoteAccessFacade;
        private readonly IDispatcherService dispatcherService;
        private readonly IProcessService processService;

        /// <summary>
        /// Token source of the load in flight; Update and OnUnloaded cancel, dispose and null it,
        /// so at most one source is live at a time.
        /// </summary>
        private CancellationTokenSource updateCts;
        /// <summary>
        /// Empty until ChangeServer is called; while empty, Update loads nothing.
        /// </summary>
        private ServerId serverId = ServerId.Empty;

        #endregion

        #region Constructor

        public MyTelvonexAccountViewModel(
            IServerInformationService serverInformationService,
            IViewService viewService,
            IProgressService progressService,
            IMyTelvonexAccountVerifier myTelvonexAccountVerifier,
            IMyTelvonexFacade myTelvonexFacade,
            IRemoteAccessFacade remoteAccessFacade,
            IDispatcherService dispatcherService,
            IProcessService processService)
        {
            this.serverInformationService = serverInformationService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.myTelvonexAccountVerifier = myTelvonexAccountVerifier;
            this.myTelvonexFacade = myTelvonexFacade;
            this.remoteAccessFacade = remoteAccessFacade;
            this.dispatcherService = dispatcherService;
            this.processService = processService;

            // Password box model built with a rule that accepts any value.
            SecurePasswordBoxViewModel =
                new SecurePasswordBoxViewModel(
                    new AlwaysTrueValidationRule(),
                    Resources.ValidationRuleMessage_EnterPassword);

            // Empty user names pass the e-mail rule so the user can clear both fields to remove
            // the account.
            RegisterValidators(
                () => UserName,
                new EmailValidationRule {IsAllowEmptyString = true});

            OpenRegisterPageCommand = new RelayCommand(OpenRegisterPage);
            
            // Apply is enabled only when no load is running, validation passes and the user has
            // replaced the placeholder password shown for a stored account.
            ApplyCommand = new RelayCommandAsync(
                ApplyAsync,
                () =>
                    !IsLoading &&
                    Validate() &&
                    !SecurePasswordBoxViewModel.IsShowingDummyPassword);
        }

        #endregion

        #region Event

        /// <summary>
        /// Raised from ApplyAsync with the stored account after a successful store, or with null
        /// after removal; not raised for warnings or when a call throws.
        /// </summary>
        public event EventHandler<Telvonex.Core.Threading.EventArgs<MyTelvonexAccountDto>> AccountChanged;

        #endregion

        #region Properties

        public static string Title
            => Resources.MyTelvonex_Title;

        public ICommand OpenRegisterPageCommand { get; }

        public ICommand ApplyCommand { get; }

        public bool IsLoading
        {
            get => Get<bool>(nameof(IsLoading));
            private set => Set(value, nameof(IsLoading));
        }

        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel
        {
            get => Get<ISecurePasswordBoxViewModel>(nameof(SecurePasswordBoxViewModel));
            private set => Set(value, nameof(SecurePasswordBoxViewModel));
        }

        public string UserName
        {
            get => Get<string>(nameof(UserName));
            set => Set(value, nameof(UserName));
        }

        public string TelvonexConnectInfoText
            => Resources.Configuration_TelvonexConnect_Infotext_acs;

        #endregion

        #region Methods

        /// <summary>
        /// The page is available only to users with system management permission.
        /// </summary>
        public static bool HasAccess(WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto permissions)
            => permissions.CanManageSystem;

        /// <summary>
        /// Returns an array holding only the page title.
        /// </summary>
        public static object[] GetFilterableObjects()
            => new object[]
            {
                Title
            };

        /// <summary>
        /// Each load of the view reloads the account for the current server.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            Update();
        }

        /// <summary>
        /// Cancels a pending load; Cancel comes before Dispose, and the field is cleared so a later
        /// Update does not touch the disposed source.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }
        }

        /// <summary>
        /// Selecting the same server again is a no-op, which keeps any unsaved edits; a different
        /// server triggers a reload.
        /// </summary>
        public void ChangeServer(ServerId id)
        {
            if (id == serverId)
                return;

            serverId = id;
            Update();
        }

        /// <summary>
        /// Adds the password box's validity to this view model's own validation.
        /// </summary>
        protected override bool OnValidate()
            => SecurePasswordBoxViewModel.IsValid;

        /// <summary>
        /// With more than one server the title names the selected server, so warnings say which
        /// server they refer to; with a single server the plain title is used.
        /// </summary>
        private string GetMyTelvonexTitle()
        {
            if (serverInformationService.HasMoreThanOneServer)
            {
                var serverName = serverInformationService.TryGetServerInformation(serverId).Name;
                return Resources.MyTelvonexAccountDialog_Title.FormatUI(serverName);
            }

            return Resources.MyTelvonex_Title;
        }

        private void ShowWarningMessage(string message, string telemetryName)
            => viewService.ShowMessageBoxWithTelemetry(
                this,
                message,
                GetMyTelvonexTitle(),
                MessageBoxButton.OK,
                MessageBoxImage.Warning,
                telemetryName);

        /// <summary>
        /// Communication failures get their own error text; any other exception gets the generic
        /// set failure text.
        /// </summary>
        private Task ApplyAsync()
            => progressService.ShowProgressWithTelemetryAsync(
                this,
                async (model, ct) =>
                {
                    model.Title = Resources.MyTelvonex_Title;
                    model.Message = Resources.MyTelvonex_Set;
                    model.AddErrorMessage<CommunicationException>(Resources.ProgressErrorMessage_CommunicationError_Pro);
                    model.AddErrorMessage<Exception>(Resources.MyTelvonex_Failed_Set);

                    // Captures user name and password once; every later step uses this snapshot.
                    var account = new MyTelvonexAccountDto(serverId, UserName, SecurePasswordBoxViewModel.Password);

                    // While remote access is enabled no change is made at all, not even removal;
                    // the progress is hidden and a warning shown.
                    if (await remoteAccessFacade.IsRemoteAccessEnabledAsync(serverId, ct))
                    {
                        model.Hide();
                        ShowWarningMessage(
                            Resources.MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit,
                            UserInteractionTelemetryResources.DisableRemoteAccessBeforeChangingAccount);
                        return;
                    }

                    // Both fields empty, not merely whitespace, means remove: the stored account
                    // is deleted and AccountChanged carries null.
                    if (string.IsNullOrEmpty(account.UserName) &&
                        string.IsNullOrEmpty(account.Password))
                    {
                        await myTelvonexFacade.RemoveMyTelvonexAccountAsync(serverId, ct);
                        AccountChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<MyTelvonexAccountDto>(null));
                        return;
                    }

                    // Anything else, including a user name with an empty password, goes to the
                    // verifier; only an Ok result leads to storing.
                    var result = await myTelvonexAccountVerifier.CheckTelvonexIdentityAsync(serverId, account.UserName, account.Password, ct);

                    switch (result)
                    {
                        case MyTelvonexAccountResult.Ok:
                            await myTelvonexFacade.SetMyTelvonexAccountAsync(account, ct);
                            AccountChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<MyTelvonexAccountDto>(account));
                            break;
                        case MyTelvonexAccountResult.InvalidCredentials:
                            // Each failure hides the progress display first, then shows the
                            // matching warning; the stored account stays unchanged.
                            model.Hide();
                            ShowWarningMessage(
                                Resources.MyTelvonex_InvalidCredentials,
                                UserInteractionTelemetryResources.InvalidCredentials);
                            break;
                        case MyTelvonexAccountResult.NoContact:
                            model.Hide();
                            ShowWarningMessage(
                                Resources.MyTelvonex_NoContact,
                                UserInteractionTelemetryResources.NoContactWithMyTelvonexWebServiceToVerifyCredentials);
                            break;
                        case MyTelvonexAccountResult.Failed:
                            model.Hide();
                            ShowWarningMessage(
                                Resources.MyTelvonex_Failed,
                                UserInteractionTelemetryResources.FailedToVerifyUsernameAndPassword);
                            break;
                        case MyTelvonexAccountResult.RemoteAccessEnabled:
                            model.Hide();
                            ShowWarningMessage(
                                Resources.MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit,
                                UserInteractionTelemetryResources.DisableRemoteAccessBeforeChangingAccount);
                            break;
                        // Canceled ends silently: no store, no event, no warning.
                        case MyTelvonexAccountResult.Canceled:
                            break;
                        default:
                            throw Telvonex.Core.Contracts.Asserter.FailException("Unknown result: {0}", result);
                    }
                },
                UserInteractionTelemetryResources.UpdatingMyTelvonexAccount);

        /// <summary>
        /// Cancels and disposes the previous load's token source first, so switching servers
        /// quickly leaves only the newest load with a live token; with no server selected it stops
        /// there and leaves the fields as they are.
        /// </summary>
        private void Update()
        {
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            if (serverId == ServerId.Empty)
                return;

            updateCts = new CancellationTokenSource();
            // The server id is passed as an argument, so the load keeps its own id even if
            // serverId changes meanwhile.
            UpdateAsync(serverId, updateCts.Token).CrashOnFaulted();
        }

        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            try
            {
                IsLoading = true;

                var account = await myTelvonexFacade.GetMyTelvonexAccountAsync(id, ct);
                // No stored account clears both fields, leaving the page ready for new entry.
                if (account == null)
                {
                    UserName = string.Empty;
                    SecurePasswordBoxViewModel.Password = string.Empty;
                    return;
                }

                UserName = account.UserName;
                // The stored password is not put into the box; a placeholder is shown instead,
                // which keeps ApplyCommand disabled until the user types a new password.
                SecurePasswordBoxViewModel.IsShowingDummyPassword = true;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Cancellation is ignored above; other non-fatal failures are logged and the page
                // is cleared as if no account existed.
                Log.Warn(ex);

                UserName = string.Empty;
                SecurePasswordBoxViewModel.Password = string.Empty;
            }
            finally
            {
                // Runs on every exit path of this load, including cancellation, so it does not
                // leave IsLoading set.
                IsLoading = false;

                // IsLoading is part of ApplyCommand's guard, so WPF is told on the UI thread to
                // re-query CanExecute now that loading has ended.
                dispatcherService.DispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
            }
        }

        /// <summary>
        /// Opens the same registration page the view links to.
        /// </summary>
        private void OpenRegisterPage()
            => processService.TryOpen(new Uri("http://www.vendor.example/login/registration"));

        #endregion
    }
}
