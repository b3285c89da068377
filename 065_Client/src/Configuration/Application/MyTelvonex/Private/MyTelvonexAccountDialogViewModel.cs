/*
 * Backs the account dialog for one server. Its title and information text depend on whether a
 * particular server is chosen among several. The user name must be an email address or empty, and
 * the password is entered through a secure password box. The dialog service fills UserName and
 * Password before the dialog is shown. OnLoaded then makes the box show a dummy password in place
 * of the stored one. On OK, the box's text replaces Password only if the user typed something new,
 * and then the identity verifier's answer decides the OK result.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using CA.Core.Processes;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public class MyTelvonexAccountDialogViewModel : DialogViewModelBase
    {
        private readonly ITelvonexIdentityVerifierService telvonexIdentityVerifierService;
        private readonly IProcessService processService;
        private readonly ServerId serverId;

        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; }

        public ICommand OpenRegisterPageCommand { get; }
        
        public string Title
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public string InformationText
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public string UserName
        {
            get => this.Get<string>();
            set
            {
                // Changing the user name while the dummy password is shown clears both the box and
                // the stored Password, so a new user name is never sent with the old account's
                // password. The null check covers a set made before the constructor has created
                // the box.
                if (this.SecurePasswordBoxViewModel != null && 
                    this.SecurePasswordBoxViewModel.IsShowingDummyPassword)
                {
                    // Make sure to show empty text boxes
                    this.SecurePasswordBoxViewModel.Password = string.Empty;
                    this.SecurePasswordBoxViewModel.IsShowingDummyPassword = false;
                    this.SecurePasswordBoxViewModel.ClearPassword();
                    this.Password = string.Empty;
                }
                
                this.Set(value);
            }
        }

        public string Password
        {
            get => this.Get<string>();
            set => this.Set(value);
        }        
        
        public bool ShowRegisterInfo
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public MyTelvonexAccountDialogViewModel(ITelvonexIdentityVerifierService telvonexIdentityVerifierService,
                                            IProcessService processService,
                                            IServerInformationService serverInformationService,
                                            ServerId serverId)
        {
            this.telvonexIdentityVerifierService = telvonexIdentityVerifierService;
            this.processService = processService;
            this.serverId = serverId;
            // An empty server id, or a setup with a single server, gets the generic title and the
            // firmware-upgrade text with register info hidden. Otherwise the title is formatted
            // with the chosen server's name.
            if (serverId == ServerId.Empty || !serverInformationService.HasMoreThanOneServer)
            {
                // Add a server from sign, use main server
                this.Title = Resources.MyTelvonex_Title;
                this.InformationText = Resources.MyTelvonexAccountDialog_Info_UpgradeFirmware;
                this.ShowRegisterInfo = false;
            }
            else
            {
                this.Title = string.Format(Resources.MyTelvonexAccountDialog_Title, serverInformationService.TryGetServerInformation(serverId).Name);
                this.InformationText = Resources.MyTelvonexAccountDialog_Info;
                this.ShowRegisterInfo = true;
            }
            this.OpenRegisterPageCommand = new RelayCommand(this.OpenRegisterPage);
            // The box is given a rule that accepts any text, together with the enter-password
            // message.
            this.SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(new AlwaysTrueValidationRule(), Resources.ValidationRuleMessage_EnterPassword);

            // Empty text is allowed so that a blank user name can pass validation, which is how
            // the user clears the account.
            this.RegisterValidators(() => this.UserName,
                                    new EmailValidationRule { IsAllowEmptyString = true });
        }

        public override void OnLoaded()
        {
            // Password has been prefilled by the dialog service by this point; a non-empty value
            // makes the box show a placeholder instead of the real text.
            if (!string.IsNullOrEmpty(this.Password))
            {
                this.SecurePasswordBoxViewModel.IsShowingDummyPassword = true;
            }
        }

        /// <summary>
        /// Only the password box's validity is checked here.
        /// </summary>
        protected override bool OnValidate()
        {
            return this.SecurePasswordBoxViewModel.IsValid;
        }

        protected override async Task<bool> OnOkAsync()
        {
            Log.Info("MyTelvonexAccountDialog - OK Button Clicked");

            // While the dummy is still shown the user has not typed a password, so the prefilled
            // stored Password is kept and sent unchanged.
            if (!this.SecurePasswordBoxViewModel.IsShowingDummyPassword)
            {
                this.Password = this.SecurePasswordBoxViewModel.Password;
            }

            // The verifier's bool becomes the OK result for this dialog.
            return await this.telvonexIdentityVerifierService.ValidateAsync(this, this.serverId, this.UserName, this.Password);
        }

        private void OpenRegisterPage()
        {
            // TryOpen is used for the registration page, so a failure to open it is left to the
            // process service.
            this.processService.TryOpen(new Uri("http://www.vendor.example/login/registration"));
        }
    }
}
