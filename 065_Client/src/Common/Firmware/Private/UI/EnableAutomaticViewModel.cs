/*
 * Backs the dialog where the user enters MyTelvonex credentials for one server. The constructor
 * builds the title, wraps the password in a SecurePasswordBoxViewModel, and prefills both fields
 * from an existing identity. OnOkAsync then decides whether the dialog may close, checking changed
 * credentials against the server through the identity verifier service.
 */
namespace Client.Common.Firmware.Private.UI {
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using CA.Core.ApplicationSettings;
    using Client.Common.UI.Controls.SecurePassword;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.Application.MyTelvonex;
    using WindowsClientApi.Common.MyTelvonex.Dtos;

    internal class EnableAutomaticViewModel : DialogViewModelBase {
        private readonly ITelvonexIdentityVerifierService telvonexIdentityVerifierService;
        private readonly IServerInformationService serverInformationService;
        private readonly ServerId serverId;
        /// <summary>
        /// Both are taken from the identity passed in, so OK can skip verification when nothing was
        /// edited. Without an identity, both stay null.
        /// </summary>
        private readonly string originalPassword;
        private readonly string originalUserName;

        public EnableAutomaticViewModel(IProductInformation productInformation, ITelvonexIdentityVerifierService telvonexIdentityVerifierService, IServerInformationService serverInformationService, ServerId serverId, MyTelvonexAccountDto identity) {
            this.serverInformationService = serverInformationService;
            this.telvonexIdentityVerifierService = telvonexIdentityVerifierService;
            this.serverId = serverId;
            MainInstruction = Properties.ResourcesExtension.FormatUI(Properties.Resources.UpgradeFirmwareSettingsDialogViewModel_AutomaticMainInstruction, productInformation.ProductName);
            // The server name appears in the title only when several servers exist; a missing
            // server entry gives an empty name.
            if (serverInformationService.HasMoreThanOneServer) {
                var serverInformation = serverInformationService.TryGetServerInformation(serverId);
                Title = Properties.ResourcesExtension.FormatUI(Properties.Resources.EnableAutomaticFirmwareCheck_Title, serverInformation?.Name ?? string.Empty);
            } else {
                Title = Properties.Resources.EnableAutomaticNotificationService_Message;
            }

            SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(false);
            if (!string.IsNullOrEmpty(originalUserName)) {
                SecurePasswordBoxViewModel.IsShowingDummyPassword = true;
            }

            if (identity != null) {
                originalPassword = identity.Password;
                originalUserName = identity.UserName;
                SecurePasswordBoxViewModel.Password = originalPassword;
                UserName = originalUserName;
            }

            ConfigureValidators();
        }

        public string UserName { get; set; }

        /// <summary>
        /// Has no storage of its own: reads and writes go straight to the secure password box
        /// model.
        /// </summary>
        public string Password {
            get { return SecurePasswordBoxViewModel.Password; }
            set { SecurePasswordBoxViewModel.Password = value; }
        }

        public string MainInstruction { get; private set; }

        public string Title { get; private set; }

        public SecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; private set; }

        protected override async Task<bool> OnOkAsync() {
            Log.Info("ControlEvent - Button OK clicked");
            // Empty fields run validation to show errors and keep the dialog open without
            // contacting the server.
            if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(UserName)) {
                Validate();
                return false;
            }

            // Unchanged credentials close the dialog without any remote check.
            if (originalPassword == Password && originalUserName == UserName) {
                return true;
            }

            // Because of short-circuit order, the remote check runs only after both the local
            // validators and the password box pass.
            return Validate() && SecurePasswordBoxViewModel.IsValid && await telvonexIdentityVerifierService.ValidateAsync(this, serverId, UserName, Password);
        }

        private void ConfigureValidators() {
            RegisterValidators(() => UserName, new EmailValidationRule());
            // Unlike the user name rule, the password rule is registered with a condition based on
            // the password box's IsValid.
            RegisterValidators(() => Password, () => !SecurePasswordBoxViewModel.IsValid, new NotEmptyOrNullStringValidationRule());
        }
    }
}
