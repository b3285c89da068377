/*
 * Holds the user name and password typed into the manual-add credentials dialog, with validators
 * registered in the constructor. The user name must be non-empty, while the password need only be
 * non-null.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    using Client.Common.UI.ValidationRules;
    using Client.Properties;
    using Telvonex.UI.Mvvm;

    public class AddCameraManuallyCredentialsDialogViewModel : DialogViewModelBase, IAddCameraManuallyCredentialsDialogViewModel
    {
        public AddCameraManuallyCredentialsDialogViewModel()
        {
            RegisterValidators(
                () => UserName,
                new NotEmptyValidator(Resources.ValidationRuleMessage_EnterUserName));

            RegisterValidators(
                () => Password,
                new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword));

            // Starting with an empty string means an untouched password already satisfies its
            // not-null validator.
            Password = string.Empty;
        }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
