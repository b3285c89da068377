/*
 * Drives a dialog that turns secure remote access on or off for one selected server and holds the
 * account credentials used for it. On load, and whenever the server selection changes,
 * GetSettingsAsync reads the server's current remote-access state and account, and
 * WasRemoteAccessEnabled keeps that snapshot. OnOkAsync compares the snapshot with the user's
 * toggle and takes one of four paths, storing a changed account through the identity verifier and
 * enabling or disabling through the remote-access facade inside a progress dialog. Each failing
 * result becomes a warning message box, and FinishedWithSuccess and WasSuccessfullyEnabled report
 * the outcome to the caller. OnLoadedAsync attaches the selection-changed handler and OnUnloaded
 * detaches it.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.MyTelvonex;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.RemoteAccess;
using WindowsClientApi.Common.RemoteAccess.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Server.RemoteAccess
{
    public class RemoteAccessDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Page opened in the default browser by the terms-of-use command.
        /// </summary>
        private const string TermsOfUse = "https://www.vendor.example/subscriptions/camera-station/#/terms/secure-remote-access";

        private readonly IProgressService progressService;
        private readonly IRemoteAccessFacade remoteAccessFacade;
        private readonly IViewService viewService;
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly ITelvonexIdentityVerifierService telvonexIdentityVerifierService;
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Server whose settings are shown and changed; the selection-changed handler replaces it,
        /// and every facade call reads it.
        /// </summary>
        private ServerId selectedServerId;
        /// <summary>
        /// Password passed to the verifier when the account is stored; it is loaded from the
        /// server, or taken from the password box in OnOkAsync when the box is not showing its
        /// placeholder.
        /// </summary>
        private string password;
        /// <summary>
        /// True once the user has edited the account name or typed a real password since the last
        /// settings load; GetSettingsAsync resets it.
        /// </summary>
        private bool hasMyTelvonexChanged;

        public RemoteAccessDialogViewModel(IProgressService progressService,
                                           IRemoteAccessFacade remoteAccessFacade,
                                           IViewService viewService,
                                           IMyTelvonexFacade myTelvonexFacade,
                                           DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider,
                                           ITelvonexIdentityVerifierService telvonexIdentityVerifierService,
                                           IServerInformationService serverInformationService)
        {
            this.progressService = progressService;
            this.remoteAccessFacade = remoteAccessFacade;
            this.viewService = viewService;
            this.myTelvonexFacade = myTelvonexFacade;
            this.telvonexIdentityVerifierService = telvonexIdentityVerifierService;
            this.serverInformationService = serverInformationService;

            // The selection starts from ServerId.Empty and offers only servers where the user's
            // permission has CanManageSystem.
            var parameters = new ServerSelectionControlParameters(ServerId.Empty, true, permission => permission.CanManageSystem, false);
            ServerSelectionViewModel = dialogServerSelectionViewModelProvider(parameters);
            selectedServerId = ServerSelectionViewModel.SelectedServerId;

            // A server that is itself a remote access server gets read-only controls, and so does
            // a server whose information cannot be found.
            var serverInformation = serverInformationService.TryGetServerInformation(selectedServerId);
            if (serverInformation == null)
                CanEditRemoteAccess = false;
            else
                CanEditRemoteAccess = !serverInformation.IsRemoteAccessServer;
            WasSuccessfullyEnabled = false;
            FinishedWithSuccess = false;
            ShowTermsOfUseCommand = new RelayCommand(ShowTermsOfUse);
            OpenRegisterPageCommand = new RelayCommand(OpenRegisterPage);
            // The password box accepts any input, so it never blocks validation.
            SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(new AlwaysTrueValidationRule(), Properties.Resources.ValidationRuleMessage_EnterPassword);

            // An empty user name passes validation so the account can be cleared; any other value
            // must be an e-mail address.
            RegisterValidators(() => MyTelvonexAccountUserName, new EmailValidationRule() { IsAllowEmptyString = true});
        }

        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }
        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; set; }


        public bool ShowRegisterInfo
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool CanEditRemoteAccess
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// State read from the server at the last load; OnOkAsync compares it with
        /// IsRemoteAccessEnabled to decide whether to enable, disable or only store the account.
        /// </summary>
        public bool WasRemoteAccessEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsRemoteAccessEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string MyTelvonexAccountUserName
        {
            get => Get<string>();
            set
            {
                // Re-setting the same value must neither clear the password nor mark the account
                // as changed.
                if (value == MyTelvonexAccountUserName) return;

                // A new user name makes the stored password meaningless, so the placeholder is
                // wiped and the user must type a password. GetSettingsAsync also passes through
                // this setter and then resets the change flag.
                if (SecurePasswordBoxViewModel != null && SecurePasswordBoxViewModel.IsShowingDummyPassword)
                {
                    SecurePasswordBoxViewModel.Password = string.Empty;
                    SecurePasswordBoxViewModel.IsShowingDummyPassword = false;
                    SecurePasswordBoxViewModel.ClearPassword();
                }

                hasMyTelvonexChanged = true;
                Set(value);
            }
        }

        /// <summary>
        /// Set only when an enable request returns Ok for a server that was disabled at load.
        /// </summary>
        public bool WasSuccessfullyEnabled { get; private set; }
        public bool FinishedWithSuccess { get; private set; }
        public ICommand ShowTermsOfUseCommand { get; }
        public ICommand OpenRegisterPageCommand { get; }

        public override async Task OnLoadedAsync()
        {
            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;

            // If the user has already edited the account or flipped the toggle, the server is not
            // queried again, so those pending edits are not overwritten.
            if (hasMyTelvonexChanged || IsRemoteAccessEnabled != WasRemoteAccessEnabled) return;
            await GetSettingsAsync();
        }

        public override void OnUnloaded()
        {
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
        }

        protected override bool OnValidate()
        {
            // Typing a real password counts as an account change even when the user name is
            // unchanged.
            hasMyTelvonexChanged = hasMyTelvonexChanged || !SecurePasswordBoxViewModel.IsShowingDummyPassword;
            return SecurePasswordBoxViewModel.IsValid;
        }

        protected override async Task<bool> OnOkAsync()
        {
            // While the placeholder is shown, the password loaded from the server is kept.
            if (!SecurePasswordBoxViewModel.IsShowingDummyPassword)
            {
                password = SecurePasswordBoxViewModel.Password;
            }

            // No change
            if (WasRemoteAccessEnabled && IsRemoteAccessEnabled)
            {
                // The account cannot be changed while access stays enabled: a warning is shown and
                // FinishedWithSuccess stays false.
                if (hasMyTelvonexChanged)
                {
                    ShowWarningMessage(Properties.Resources.RemoteAccessDialog_MyTelvonexAccount_CannotChange);
                    return true;
                }

                FinishedWithSuccess = true;
                return true;
            }

            // No change
            if (!WasRemoteAccessEnabled && !IsRemoteAccessEnabled)
            {
                // Access stays off: success requires a changed account that the verifier accepts.
                // With nothing changed, the verifier is not called and FinishedWithSuccess is
                // false.
                FinishedWithSuccess = hasMyTelvonexChanged && await telvonexIdentityVerifierService.ValidateAndSetAsync(this, selectedServerId, MyTelvonexAccountUserName, password);
                return true;
            }

            if (WasRemoteAccessEnabled && !IsRemoteAccessEnabled)
            {
                // Access is disabled first, and a changed account is stored only if disabling
                // succeeded; otherwise the result is the disable outcome.
                var success = await ChangeRemoteAccessAsync();
                FinishedWithSuccess = success && hasMyTelvonexChanged
                                          ? await telvonexIdentityVerifierService.ValidateAndSetAsync(this, selectedServerId, MyTelvonexAccountUserName, password)
                                          : success;
                return true;
            }

            if (!WasRemoteAccessEnabled && IsRemoteAccessEnabled)
            {
                // Access is being turned on: a changed account is stored before the enable
                // request, and if the verifier refuses it, nothing is enabled.
                if (hasMyTelvonexChanged)
                {
                    var accountIsSet = await telvonexIdentityVerifierService.ValidateAndSetAsync(this, selectedServerId, MyTelvonexAccountUserName, password);
                    if (!accountIsSet)
                    {
                        return true;
                    }

                    // The verifier accepted an account cleared to an empty name and password, but
                    // access cannot be enabled without credentials.
                    if (string.IsNullOrWhiteSpace(MyTelvonexAccountUserName) && string.IsNullOrWhiteSpace(password))
                    {
                        ShowWarningMessage(Properties.Resources.RemoteAccessDialog_InvalidCredentials);
                        FinishedWithSuccess = false;
                        return true;
                    }
                }

                // Also reached with the account loaded from the server left unchanged.
                var success = await ChangeRemoteAccessAsync();
                FinishedWithSuccess = success;
            }

            return true;
        }

        private async Task<bool> ChangeRemoteAccessAsync()
        {
            // The facade call runs under the progress service's cancellation token.
            // IsRemoteAccessEnabled, read when the lambda runs, picks both the message and the
            // enable or disable call.
            var result = await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Properties.Resources.SecureRemoteAccess;
                model.Message = IsRemoteAccessEnabled
                                    ? Properties.Resources.RemoteAccessDialog_EnableProgress
                                    : Properties.Resources.RemoteAccessDialog_DisableProgress;
                return IsRemoteAccessEnabled
                           ? await remoteAccessFacade.EnableRemoteAccessAsync(selectedServerId, ct)
                           : await remoteAccessFacade.DisableRemoteAccessAsync(selectedServerId, ct);
            });
            return ShowWarning(result);
        }

        /// <summary>
        /// Maps a facade result to success or failure and shows a warning for each failure kind. Ok
        /// sets WasSuccessfullyEnabled only for a disabled-to-enabled change.
        /// </summary>
        private bool ShowWarning(RemoteAccessResultDto result)
        {
            switch (result)
            {
                case RemoteAccessResultDto.Ok:
                    if (IsRemoteAccessEnabled && !WasRemoteAccessEnabled)
                        WasSuccessfullyEnabled = true;
                    return true;
                case RemoteAccessResultDto.Failed:
                    ShowWarningMessage(IsRemoteAccessEnabled ? Properties.Resources.RemoteAccessDialog_EnableFailed : Properties.Resources.RemoteAccessDialog_DisableFailed);
                    return false;
                case RemoteAccessResultDto.InvalidCredentials:
                case RemoteAccessResultDto.MyTelvonexAccountNotSet:
                    ShowWarningMessage(Properties.Resources.RemoteAccessDialog_InvalidCredentials);
                    return false;
                case RemoteAccessResultDto.NoContactWithMyTelvonex:
                    ShowWarningMessage(Properties.Resources.RemoteAccessDialog_NoContact);
                    return false;
                case RemoteAccessResultDto.MyTelvonexAccountHasChanged:
                    ShowWarningMessage(Properties.Resources.RemoteAccessDialog_MyTelvonexAccountHasChanged);
                    return false;
                // The enum's default value fails silently; any unlisted value throws.
                case default(RemoteAccessResultDto):
                    return false;
                default:
                    throw Asserter.FailException("Unknown result: {0}", result);
            }
        }

        private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // This path does not check for pending edits, so switching servers always reloads and
            // discards them.
            selectedServerId = e.SelectedServerId;
            var serverInformation = serverInformationService.TryGetServerInformation(selectedServerId);
            if (serverInformation == null)
                CanEditRemoteAccess = false;
            else
                CanEditRemoteAccess = !serverInformation.IsRemoteAccessServer;
            // Not awaited, because the event handler is synchronous.
            GetSettingsAsync().FailOnFaulted();
        }

        private async Task GetSettingsAsync()
        {
            await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Properties.Resources.SecureRemoteAccess;
                model.Message = Properties.Resources.RemoteAccessDialog_CurrentSettingsProgress;
                // The progress dialog's own exception handling is switched off so that the
                // CommunicationException below is only logged. Values assigned before the failing
                // call keep their new state.
                model.EnableExceptionHandling = false;
                try
                {
                    IsRemoteAccessEnabled = await remoteAccessFacade.IsRemoteAccessEnabledAsync(selectedServerId, ct);
                    // After a load both flags are equal, so OnOkAsync sees no toggle change until
                    // the user flips it.
                    WasRemoteAccessEnabled = IsRemoteAccessEnabled;
                    var myTelvonexAccountDto = await myTelvonexFacade.GetMyTelvonexAccountAsync(selectedServerId, ct);
                    // The server has no account: the registration hint is shown and the fields are
                    // cleared.
                    if (myTelvonexAccountDto == null)
                    {
                        ShowRegisterInfo = true;
                        // Set through the property so a dummy password is cleared;
                        // hasMyTelvonexChanged is reset after this.
                        MyTelvonexAccountUserName = null;
                        password = null;
                        if (SecurePasswordBoxViewModel.IsShowingDummyPassword)
                            SecurePasswordBoxViewModel.IsShowingDummyPassword = false;
                    }
                    else
                    {
                        ShowRegisterInfo = false;
                        MyTelvonexAccountUserName = myTelvonexAccountDto.UserName;
                        password = myTelvonexAccountDto.Password;
                        // The box shows its placeholder, while the real stored password stays in
                        // the password field.
                        if (!SecurePasswordBoxViewModel.IsShowingDummyPassword)
                            SecurePasswordBoxViewModel.IsShowingDummyPassword = true;
                    }
                    // Must follow the setters above, which mark the account as changed.
                    hasMyTelvonexChanged = false;
                }
                catch (CommunicationException ex)
                {
                    Log.Warn("Could not communicate with server: {0}", ex);
                }
            });
        }

        private void ShowWarningMessage(string message)
        {
            viewService.ShowMessageBox(this, message, Properties.Resources.SecureRemoteAccess, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// A failure to launch the browser is logged and not shown to the user.
        /// </summary>
        private static void ShowTermsOfUse()
        {
            try
            {
                Process.Start(TermsOfUse);
            }
            catch (Exception ex)when (ex.IsNotFatal())
            {
                Log.Info("Could not open webpage. {0}", ex);
            }
        }

        private static void OpenRegisterPage()
        {
            try
            {
                Process.Start("http://www.vendor.example/login/registration");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Could not open webpage: {ex}");
            }
        }
    }
}
