/*
 * Backs the account settings form: a user name checked as an email address, and a secure password
 * box. LoadSettingsAsync caches the server's account user as the baseline that
 * IsMyTelvonexSettingsChanged and Cancel use, and shows a dummy password when the server has one.
 * Saving first validates the fields, then verifies the credentials through the account verifier
 * behind a progress display. Only on a good result does it send the account to the server and
 * rebuild the baseline. Each change in the user name or the password box raises notifications for
 * all properties, so the changed flag stays current.
 */
using JetBrains.Annotations;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using Telvonex.UI.Controls.Progress;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace Client.Configuration.SystemTab.Private.MyTelvonex
{
    public class MyTelvonexAccountViewModel : ViewModelBase, IMyTelvonexAccountViewModel
    {
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private MyTelvonexUserDto serverMyTelvonexUser;
        private readonly IMyTelvonexAccountVerifier myTelvonexAccountVerifier;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;

        public MyTelvonexAccountViewModel(
            IMyTelvonexFacade myTelvonexFacade,
            IMyTelvonexAccountVerifier myTelvonexAccountVerifier,
            IProgressService progressService, 
            IViewService viewService)
        {
            this.myTelvonexFacade = myTelvonexFacade;
            this.myTelvonexAccountVerifier = myTelvonexAccountVerifier;
            this.progressService = progressService;
            this.viewService = viewService;
            CancelMyTelvonexSettingsCommand = new RelayCommand(CancelMyTelvonexSettings);
            SetMyTelvonexSettingsCommand = new RelayCommandAsync(SetMyTelvonexSettingsAsync);
            RegisterMyCalmeLixmand = new RelayCommand(BrowseToRegisterMyTelvonex);
            // The password box must exist before RegisterValidators runs or UserName is assigned,
            // because the UserName setter clears its password.
            InitializeSecurePasswordBox();
            RegisterValidators(() => UserName, new EmailValidationRule());
        }

        [UsedImplicitly]
        public string UserName
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
                // Changing the user name discards any typed password, so a password typed for one
                // user name is not carried over to another.
                SecurePasswordBoxViewModel.ClearPassword();
                NotifyAllPropertiesChanged();
            }
        }
        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; private set; }
        public ICommand RegisterMyCalmeLixmand { get; private set; }
        public ICommand CancelMyTelvonexSettingsCommand { get; private set; }
        public ICommand SetMyTelvonexSettingsCommand { get; private set; }
        /// <summary>
        /// Example: a server user has a password, the box shows the dummy and the user name is
        /// unchanged, so this is false. Typing a new password clears the dummy flag and gives true.
        /// With no server user, any user name or typed password counts as a change.
        /// </summary>
        [UsedImplicitly] public bool IsMyTelvonexSettingsChanged
        {
            get
            {
                if (serverMyTelvonexUser == null)
                {
                    return !string.IsNullOrEmpty(UserName)
                           || (!SecurePasswordBoxViewModel.IsShowingDummyPassword
                               && !string.IsNullOrEmpty(SecurePasswordBoxViewModel.Password));
                }

                return UserName != serverMyTelvonexUser.UserName ||
                       (!SecurePasswordBoxViewModel.IsShowingDummyPassword &&
                        !string.IsNullOrEmpty(SecurePasswordBoxViewModel.Password));
            }
        }
        public bool IsSavingMyTelvonexSettings { get { return Get<bool>(); } set { Set(value); } }

        public async Task LoadSettingsAsync()
        {
            try
            {
                // Only CommunicationException is caught. A null user leaves the form empty and the
                // baseline null.
                serverMyTelvonexUser = await myTelvonexFacade.GetMyTelvonexUserAsync(ServerId.CurrentOrBroadcast, CancellationToken.None);
                if (serverMyTelvonexUser != null)
                {
                    // UserName is assigned before the dummy-password flag, since the UserName
                    // setter clears the password box.
                    UserName = serverMyTelvonexUser.UserName;
                    SecurePasswordBoxViewModel.IsShowingDummyPassword = serverMyTelvonexUser.HasPassword;
                    NotifyAllPropertiesChanged();
                }
            }
            catch (CommunicationException e)
            {
                Log.Warn(e);
            }
        }

        private void CancelMyTelvonexSettings()
        {
            Log.Info("ControlEvent - Cancel My Telvonex Settings");
            
            // Without a server user the form is emptied. Otherwise the server user name and dummy
            // password are restored, and the UserName setter also discards any typed password.
            if (serverMyTelvonexUser == null)
            {
                UserName = string.Empty;
                SecurePasswordBoxViewModel.Password = string.Empty;
            }
            else
            {
                UserName = serverMyTelvonexUser.UserName;
                SecurePasswordBoxViewModel.IsShowingDummyPassword = serverMyTelvonexUser.HasPassword;
            }
            NotifyAllPropertiesChanged();
        }

        private async Task SetMyTelvonexSettingsAsync()
        {
            Log.Info("ControlEvent - Set My Telvonex Settings");
            
            // Both the email rule on UserName and the password box's own validity must pass before
            // any network call.
            if (!Validate() || !SecurePasswordBoxViewModel.IsValid)
            {
                return;
            }

            var validationOk = await ValidateAccountAsync();
            if (!validationOk)
            {
                // Error message for the user is shown by ValidateAccountAsync
                return;
            }
            
            // Saving is cleared in the finally, so no failure leaves the UI stuck in the saving
            // state.
            IsSavingMyTelvonexSettings = true;
            var newMyTelvonexSettings = new MyTelvonexAccountDto(
                ServerId.CurrentOrBroadcast, UserName, SecurePasswordBoxViewModel.Password);
            
            try
            {
                // CancellationToken.None means the save itself cannot be cancelled once it starts,
                // unlike the verification step before it.
                await myTelvonexFacade.SetMyTelvonexAccountAsync(newMyTelvonexSettings, CancellationToken.None);
                // The cached server state is rebuilt from what was just sent, so
                // IsMyTelvonexSettingsChanged turns false without reloading from the server.
                serverMyTelvonexUser = new MyTelvonexUserDto(
                    newMyTelvonexSettings.UserName, !string.IsNullOrEmpty(newMyTelvonexSettings.Password));
                // A saved non-empty password now shows as the dummy, so the box no longer counts
                // as a typed change.
                SecurePasswordBoxViewModel.IsShowingDummyPassword = serverMyTelvonexUser.HasPassword;
                NotifyAllPropertiesChanged();
            }
            catch (CommunicationException e)
            {
                // On failure the baseline is left untouched, so the form still reports unsaved
                // changes.
                Log.Warn(e);
            }
            finally
            {
                IsSavingMyTelvonexSettings = false;
            }
        }

        private static void BrowseToRegisterMyTelvonex()
        {
            try
            {
                // Opens the registration web page through the system's default handler. A
                // Win32Exception, raised when the page cannot be launched, is only logged.
                Process.Start(@"http://www.vendor-portal.example/login/registration");
            }
            catch (Win32Exception exception)
            {
                Log.Error("Error launching the webpage {0}", exception);
            }
        }

        private void InitializeSecurePasswordBox()
        {
            SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(false);
            SecurePasswordBoxViewModel.IsEnabled = true;
            // Any change in the password box can alter IsMyTelvonexSettingsChanged, so every change in
            // it is forwarded as a change of all properties.
            SecurePasswordBoxViewModel.PropertyChanged += (sender, args) =>
            {
                NotifyAllPropertiesChanged();
            };
        }

        private Task<bool> ValidateAccountAsync()
        {
            // Returns the bool produced by the lambda, which runs under the progress display. The
            // verifier receives the cancellation token that the progress service supplies.
            return progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Resources.MyTelvonex_Title;
                model.Message = Resources.MyTelvonex_Set;

                var result = await myTelvonexAccountVerifier.CheckTelvonexIdentityAsync(
                    ServerId.CurrentOrBroadcast, UserName, SecurePasswordBoxViewModel.Password, ct);
                // Only Ok lets the save continue. Every other handled result logs, shows a warning
                // box and returns false.
                switch (result)
                {
                    case MyTelvonexAccountResult.Ok:
                        Log.Debug("Successful");
                        return true;

                    case MyTelvonexAccountResult.InvalidCredentials:
                        Log.Warn("Invalid credentials");
                        ShowWarningMessage(Resources.MyTelvonex_InvalidCredentials);
                        return false;

                    case MyTelvonexAccountResult.NoContact:
                        Log.Warn("No contact");
                        ShowWarningMessage(Resources.MyTelvonex_NoContact);
                        return false;

                    case MyTelvonexAccountResult.Failed:
                        Log.Warn("Failed");
                        ShowWarningMessage(Resources.MyTelvonex_Failed);
                        return false;

                    case MyTelvonexAccountResult.RemoteAccessEnabled:
                        Log.Warn("Remote access enabled");
                        ShowWarningMessage(Resources.MyTelvonexAccountMsgText_DisableRemoteAccessBeforeEdit);
                        return false;

                    // Other results have no case here and end in an assertion failure.
                    default:
                        throw Asserter.FailException("Unknown result: {0}", result);
                }
            });
        }

        /// <summary>
        /// Shows a warning box with a single OK button under the account title, with this view
        /// model as its owner.
        /// </summary>
        private void ShowWarningMessage(string message)
        {
            viewService.ShowMessageBox(
                this, message, Resources.MyTelvonex_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
