/*
 * Holds the user name and password typed in the credentials dialog, and registers resource-message
 * validators that reject an empty user name and a null password.
 */
using Client.Common.UI.ValidationRules;
using Client.Properties;
using Telvonex.UI.Mvvm;

namespace Client.Discovery.Private.AddDevices
{
    public class AddDeviceManuallyCredentialsDialogViewModel : DialogViewModelBase, IAddDeviceManuallyCredentialsDialogViewModel
    {
        public AddDeviceManuallyCredentialsDialogViewModel()
        {
            RegisterValidators(() => UserName, new NotEmptyValidator(Resources.ValidationRuleMessage_EnterUserName));
            RegisterValidators(() => Password, new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword));
            // Starts non-null, so the null check fails only if null is assigned later; the
            // password box code-behind replaces this value on every change.
            Password = "";
        }

        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
