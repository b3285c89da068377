/*
 * Backs the account sign-in dialog: the user name must pass e-mail validation, and a password is
 * required only while no stored password is flagged. Editing either credential clears HasPassword,
 * so OK then checks the entered pair through the identity verifier service; while the flag is
 * still set, OK runs only the local validators. A separate command opens a registration page
 * through the shell.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Configuration.Application.MyTelvonex
{
    public class MyTelvonexAccountDialogViewModel : DialogViewModelBase
    {
        private const string RegisterPage = "http://www.camera-vendor.example/reg/register.php";
        private readonly ITelvonexIdentityVerifierService telvonexIdentityVerifierService;

        public MyTelvonexAccountDialogViewModel(ITelvonexIdentityVerifierService telvonexIdentityVerifierService)
        {
            this.telvonexIdentityVerifierService = telvonexIdentityVerifierService;
            ShowRegisterPageCommand = new RelayCommand(ShowRegisterPage);
            RegisterValidators(() => UserName, new EmailValidationRule());
            // The condition lambda makes the empty-password rule apply only while HasPassword is
            // false.
            RegisterValidators(() => Password, () => !HasPassword, new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterPassword));
        }

        public ICommand ShowRegisterPageCommand { get; }

        public string ServerName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        
        public string Password
        {
            get { return Get<string>(); }
            set
            {
                // Any edit drops the stored-password flag, so the new credentials get verified on
                // OK.
                if (HasPassword)
                {
                    HasPassword = false;
                }
                Set(value);
            }
        }

        public bool HasPassword
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string UserName
        {
            get { return Get<string>(); }
            set
            {
                if (HasPassword)
                {
                    HasPassword = false;
                }
                Set(value);
            }
        }    

        public ObservableCollection<object> SelectedCameras
        {
            get { return Get<ObservableCollection<object>>(); }
            set { Set(value); }
        }

        public bool IsDeploymentManagerEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsInstalledByAcs
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        protected override async Task<bool> OnOkAsync()
        {
            Log.Info("MyTelvonexAccountDialog - OK Button Clicked");
            if (!HasPassword)
            {
                // Returns the verifier's result, resuming on the captured UI context.
                return await telvonexIdentityVerifierService.ValidateAsync(this, UserName, Password).ConfigureAwait(continueOnCapturedContext: true);
            }

            // Credentials are unchanged since the flag was set, so only the registered validators
            // run.
            return this.Validate();
        }

        private static void ShowRegisterPage()
        {
            try
            {
                // Starting a URL hands it to the shell; non-fatal failures are logged and the
                // command then does nothing.
                System.Diagnostics.Process.Start(RegisterPage);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Info("Could not open webpage. {0}", e);
            }
        }
    }
}
