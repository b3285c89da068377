/*
 * Holds the set-password rules: the page title, the flags that show the password column but hide
 * role settings, and a per-device check of whether a CSV row's password can be applied. Both
 * public methods share one private check, and the role argument is ignored.
 */
using System.Collections.Generic;
using System.Globalization;
using Client.Common.UI.ValidationRules;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal class ActionTypeSpecificSetPassword : IActionTypeSpecific
    {
        public string Title => Properties.Resources.DeviceCredentialsAdjust_SetPassword;

        public bool ShowPasswordColumn => true;

        public bool ShowRoleSettings => false;

        public bool NoUserConstraintsPreventsAction(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen)
        {
            GetNoUserConstraintsPreventsActionAndText(intendedUser, userUsedByAdm, allUsersInDevice, password, maxPasswordLength, out var noUserConstraintsPreventsAction, out _);
            return noUserConstraintsPreventsAction;
        }

        public string GetIntendedActionText(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen)
        {
            GetNoUserConstraintsPreventsActionAndText(intendedUser, userUsedByAdm, allUsersInDevice, password, maxPasswordLength, out _, out var text);
            return text;
        }

        private void GetNoUserConstraintsPreventsActionAndText(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, out bool noUserConstraintsPreventsAction, out string text)
        {
            // The account the device is accessed with is treated as existing even if absent from
            // the list, and a null list skips the existence check entirely. For example, intended
            // "admin", userUsedByAdm "admin" and list ["op"] give false here.
            var wouldChangePasswordUserDoesNotExist = intendedUser != userUsedByAdm && allUsersInDevice != null && !(allUsersInDevice.Contains(intendedUser));
            // A null password is never too long, while 65 characters with a limit of 64 is.
            var wouldChangePasswordTooLong = password != null && password.Length > maxPasswordLength;

            // Order decides the text: invalid name first, then unknown user, then too-long
            // password. For example, an unknown user with an overlong password reports only the
            // unknown user.
            if (!userNameValidator.Validate(intendedUser))
			{
                noUserConstraintsPreventsAction = false;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_NoActionUserContainsInvalidSymbols;
			}
            else if (wouldChangePasswordUserDoesNotExist)
            {
                noUserConstraintsPreventsAction = false;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_NoActionUserUserDoesNotExist;
            }
            else if (wouldChangePasswordTooLong)
            {
                noUserConstraintsPreventsAction = false;
                text = string.Format(
                    CultureInfo.InvariantCulture,
                    Properties.Resources.DeviceCredentialsAdjustProvide_NoActionPasswordToLong,
                    maxPasswordLength);
            }
            else
            {
                noUserConstraintsPreventsAction = true;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_ChangePassword;
            }
        }

        private readonly UserNameValidator userNameValidator = new UserNameValidator();
    }
}
