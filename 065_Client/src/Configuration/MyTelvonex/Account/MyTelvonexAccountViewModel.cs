/*
 * Lets an administrator view and set the account stored for one server: verified credentials are
 * saved, and clearing both fields removes the account. ChangeServer and OnLoaded both run Update,
 * which cancels any pending load and starts UpdateAsync to fill UserName and the password box from
 * the server; OnUnloaded cancels that load. ApplyAsync runs inside a progress dialog. For one
 * product value it refuses while remote access is on; otherwise it removes the account or verifies
 * the credentials before saving. Saves and removals raise AccountChanged, while the other outcomes
 * end in a warning box whose title names the server when there are several.
 */
namespace Client.Configuration.MyTelvonex.Account
{
    using System;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using CA.Core.ApplicationSettings;
    using Client.Common.UI.Controls.SecurePassword;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.SystemTab;
    using Client.Properties;
    using WindowsClientApi.Common.MyTelvonex;
    using WindowsClientApi.Common.MyTelvonex.Dtos;
    using WindowsClientApi.Common.RemoteAccess;
    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
    using Telvonex.UI.UIDispatcher;

    /// <summary>
    /// Bound to the account page; the server comes in through ChangeServer, and nothing loads until
    /// a server other than ServerId.Empty is set.
    /// </summary>
    internal class MyTelvonexAccountViewModel : ViewModelBase
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IMyTelvonexAccountVerifier myTelvonexAccountVerifier;
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly IRemoteAccessFacade remoteAccessFacade;
        private readonly IProductInformation productInformation;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Token source of the load in flight; Update cancels and disposes the previous one before
        /// creating a new one, and OnUnloaded does the same.
        /// </summary>
        private CancellationTokenSource updateCts;
        /// <summary>
        /// Last account loaded or applied; it starts with an empty user name and password and is
        /// reset to that when the server holds no account.
        /// </summary>
        private MyTelvonexAccountDto defaultAccount = new MyTelvonexAccountDto(string.Empty, string.Empty);
        /// <summary>
        /// Target server for loads and applies; while it is ServerId.Empty, Update returns without
        /// loading.
        /// </summary>
        private ServerId serverId = ServerId.Empty;

        public MyTelvonexAccountViewModel(
            IServerInformationService serverInformationService,
            IViewService viewService,
            IProgressService progressService,
            IMyTelvonexAccountVerifier myTelvonexAccountVerifier,
            IMyTelvonexFacade myTelvonexFacade,
            IRemoteAccessFacade remoteAccessFacade,
            IProductInformation productInformation,
            IDispatcherService dispatcherService)
        {
            this.serverInformationService = serverInformationService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.myTelvonexAccountVerifier = myTelvonexAccountVerifier;
            this.myTelvonexFacade = myTelvonexFacade;
            this.remoteAccessFacade = remoteAccessFacade;
            this.productInformation = productInformation;
            this.dispatcherService = dispatcherService;

            // The password box uses a rule that accepts any input, with the enter-password text as
            // its message; OnValidate reads its IsValid.
            this.SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(
                new AlwaysTrueValidationRule(),
                Client.Properties.Resources.ValidationRuleMessage_EnterPassword);

            // Empty user names pass the e-mail rule, which lets a user clear both fields so that
            // ApplyAsync removes the account.
            this.RegisterValidators(
                () => this.UserName,
                new EmailValidationRule() { IsAllowEmptyString = true });

            this.OpenRegisterPageCommand = new RelayCommand(OpenRegisterPage);

            // Apply is enabled only when no load runs and validation passes; because this test
            // reads IsLoading, UpdateAsync asks WPF to re-query commands when it finishes.
            this.ApplyCommand = new RelayCommandAsync(this.ApplyAsync, () => !this.IsLoading && this.Validate());
        }

        public static string Title
        {
            get { return Properties.Resources.MyTelvonex_Title; }
        }

        public ICommand OpenRegisterPageCommand { get; }

        public ICommand ApplyCommand { get; }

        /// <summary>
        /// Raised after the account is saved, or with null after it is removed;
        /// RemoteAccessViewModel.UpdateMyTelvonexAccount takes the same account type.
        /// </summary>
        public event EventHandler<Telvonex.Core.Threading.EventArgs<MyTelvonexAccountDto>> AccountChanged;

        public bool IsLoading
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel
        {
            get { return Get<ISecurePasswordBoxViewModel>(); }
            private set { Set(value); }
        }

        public string UserName
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public string TelvonexConnectInfoText
        {
            get
            {
                // Info text depends on the product the client runs as; any product other than
                // PribeVo gets the second text.
                return this.productInformation.TelvonexProduct == TelvonexProduct.PribeVo
                           ? Client.Properties.Resources.Configuration_TelvonexConnect_Infotext_acs
                           : Client.Properties.Resources.Configuration_TelvonexConnect_Infotext_acm;
            }
        }

        public bool ShowRegisterInfo
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Only users who can manage the system get this page.
        /// </summary>
        public static bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        /// <summary>
        /// The page title is the single object offered for filtering.
        /// </summary>
        public static object[] GetFilterableObjects()
        {
            return new object[] { Title };
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            this.Update();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Cancels a load still in progress when the view leaves and drops its token source, so
            // a later Update starts fresh.
            if (this.updateCts != null)
            {
                this.updateCts.Cancel();
                this.updateCts.Dispose();
                this.updateCts = null;
            }
        }

        public void ChangeServer(ServerId id)
        {
            // Re-selecting the same server keeps the loaded values and any unsaved edits instead
            // of reloading.
            if (id == this.serverId)
            {
                return;
            }

            this.serverId = id;

            this.Update();
        }

        protected override bool OnValidate()
        {
            return this.SecurePasswordBoxViewModel.IsValid;
        }

        /// <summary>
        /// With one server the plain title is used; with several, the dialog title is formatted
        /// with the current server's name.
        /// </summary>
        private string GetMyTelvonexTitle()
        {
            if (!this.serverInformationService.HasMoreThanOneServer)
            {
                return Client.Properties.Resources.MyTelvonex_Title;
            }

            return Client.Properties.Resources.MyTelvonexAccountDialog_Title.FormatUI(
                this.serverInformationService.TryGetServerInformation(serverId).Name);
        }

        private void ShowWarningMessage(string message)
        {
            this.viewService.ShowMessageBox(
                this,
                message,
                this.GetMyTelvonexTitle(),
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }

        private Task ApplyAsync()
        {
            // The whole apply runs inside a progress dialog whose token ct is passed to each
            // remote call; error texts are registered per exception type, so communication
            // failures get their own text and other exceptions the generic set-failed text.
            return this.progressService.ShowProgressAsync(
                this,
                async (model, ct) =>
                {
                    model.Title = Title;
                    model.Message = Client.Properties.Resources.MyTelvonex_Set;
                    model.AddErrorMessage<CommunicationException>(
                        Client.Properties.Resources.ProgressErrorMessage_CommunicationError);
                    model.AddErrorMessage<Exception>(Client.Properties.Resources.MyTelvonex_Failed_Set);

                    // Built from the server id, the typed user name and the password box contents;
                    // its two text fields decide below between removal and verification.
                    var account = new MyTelvonexAccountDto(this.serverId, UserName, this.SecurePasswordBoxViewModel.Password);
                    // acs is true only for the one product value checked, the same test
                    // TelvonexConnectInfoText uses.
                    var acs = productInformation.TelvonexProduct == TelvonexProduct.PribeVo;
                    // On PribeVo the account cannot change while remote access is on, so
                    // the user is told to turn it off first and nothing is saved.
                    if (acs && await this.remoteAccessFacade.IsRemoteAccessEnabledAsync(this.serverId, ct))
                    {
                        // The progress dialog is hidden first so the warning box shows on its own.
                        model.Hide();
                        this.ShowWarningMessage(Client.Properties.Resources.MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit);
                        return;
                    }

                    // Removal needs both fields empty: a user name of "" with a password of ""
                    // removes the account, while a user name with an empty password still goes to
                    // verification.
                    if (string.IsNullOrEmpty(account.UserName) && string.IsNullOrEmpty(account.Password))
                    {
                        await this.myTelvonexFacade.RemoveMyTelvonexAccountAsync(this.serverId, ct);
                        // null tells listeners that no account remains; the empty account is then
                        // kept as the current one.
                        this.AccountChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<MyTelvonexAccountDto>(null));
                        this.defaultAccount = account;
                        return;
                    }

                    // The server checks the credentials first, and the account is stored only when
                    // the check returns Ok.
                    var result = await this.myTelvonexAccountVerifier.CheckTelvonexIdentityAsync(
                        this.serverId,
                        account.UserName,
                        account.Password,
                        ct);

                    switch (result)
                    {
                        case MyTelvonexAccountResult.Ok:
                            // Stored before the event is raised, so listeners hear of the account
                            // only after it is saved.
                            await this.myTelvonexFacade.SetMyTelvonexAccountAsync(account, ct);
                            this.defaultAccount = account;
                            this.AccountChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<MyTelvonexAccountDto>(account));
                            break;
                        // Each failure result hides the progress dialog and shows a matching
                        // warning; nothing is saved.
                        case MyTelvonexAccountResult.InvalidCredentials:
                            model.Hide();
                            this.ShowWarningMessage(Client.Properties.Resources.MyTelvonex_InvalidCredentials);
                            break;
                        case MyTelvonexAccountResult.NoContact:
                            model.Hide();
                            this.ShowWarningMessage(Client.Properties.Resources.MyTelvonex_NoContact);
                            break;
                        case MyTelvonexAccountResult.Failed:
                            model.Hide();
                            this.ShowWarningMessage(Client.Properties.Resources.MyTelvonex_Failed);
                            break;
                        // The verifier can report remote access as on too, including when acs is
                        // false and the early check was skipped.
                        case MyTelvonexAccountResult.RemoteAccessEnabled:
                            model.Hide();
                            this.ShowWarningMessage(Client.Properties.Resources.MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit);
                            break;
                        // A cancelled check changes nothing and shows no message.
                        case MyTelvonexAccountResult.Canceled:
                            break;
                        default:
                            // Any result value not handled above throws through
                            // Asserter.FailException inside the progress dialog.
                            throw Asserter.FailException("Unknown result: {0}", result);
                    }
                });
        }

        private void Update()
        {
            // A previous load is cancelled before a new one starts, so a load for an earlier
            // server is asked to stop.
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            // With no server chosen there is nothing to load, and the fields keep their current
            // values.
            if (serverId == ServerId.Empty)
            {
                return;
            }

            updateCts = new CancellationTokenSource();
            UpdateAsync(serverId, updateCts.Token).FailOnFaulted();
        }

        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            try
            {
                // Setting IsLoading disables Apply while the server is queried.
                IsLoading = true;

                var myTelvonexAccountDto = await myTelvonexFacade.GetMyTelvonexAccountAsync(id, ct);
                // A null reply means the server holds no account; the fields are cleared so values
                // from another server do not linger.
                if (myTelvonexAccountDto == null)
                {
                    defaultAccount = new MyTelvonexAccountDto(string.Empty, string.Empty);
                    UserName = string.Empty;
                    SecurePasswordBoxViewModel.Password = string.Empty;
                    return;
                }

                defaultAccount = myTelvonexAccountDto;
                UserName = myTelvonexAccountDto.UserName;
                SecurePasswordBoxViewModel.Password = myTelvonexAccountDto.Password;
            }
            catch (OperationCanceledException)
            {
                // Ok
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Other non-fatal errors are only logged, and the fields keep whatever they held
                // before.
                Log.Warn(e);
            }
            finally
            {
                // Runs on every path, including cancellation; CommandManager is then asked on the
                // UI thread to re-query CanExecute, so Apply reflects IsLoading turning false.
                IsLoading = false;
                dispatcherService.DispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
            }
        }

        private static void OpenRegisterPage()
        {
            try
            {
                // Opens the registration page with the system's default handler; a failure is
                // logged and does not reach the caller.
                Process.Start("http://www.vendor.example/login/registration");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Could not open webpage: {ex}");
            }
        }
    }
}
