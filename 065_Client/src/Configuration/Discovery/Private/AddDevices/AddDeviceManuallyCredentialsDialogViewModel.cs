/*
 * View model for the credentials dialog, holding the user name and password that the add-device
 * flow reads after the dialog closes.
 */
using System.Linq.Expressions;

using Telvonex.UI.Mvvm;

using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    public class AddDeviceManuallyCredentialsDialogViewModel : DialogViewModelBase, IAddDeviceManuallyCredentialsDialogViewModel
    {
        public AddDeviceManuallyCredentialsDialogViewModel()
        {
            RegisterValidators(() => UserName, new NotEmptyValidator(Resources.ValidationRuleMessage_EnterUserName));
            RegisterValidators(() => Password, new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword));

            // Starts as an empty string; the dialog's password box overwrites it on each change.
            Password = "";
        }

        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
