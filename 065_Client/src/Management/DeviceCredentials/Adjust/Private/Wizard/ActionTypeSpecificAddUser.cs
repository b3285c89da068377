/*
 * Holds the add-user rules: the page title, the flags that show the password column and role
 * settings, and a per-device check of whether a CSV row's user may be added. Both public methods
 * run the same private check and each returns one of its two results, so the yes/no answer and the
 * displayed text always agree.
 */
using System.Collections.Generic;
using System.Globalization;
using Client.Common.UI.ValidationRules;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal class ActionTypeSpecificAddUser : IActionTypeSpecific
    {
        public string Title => Properties.Resources.DeviceCredentialsAdjust_AddUser;

        public bool ShowPasswordColumn => true;

        public bool ShowRoleSettings => true;

        public bool NoUserConstraintsPreventsAction(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen)
        {
            GetNoUserConstraintsPreventsActionAndText(intendedUser, userUsedByAdm, allUsersInDevice, password, maxPasswordLength, roleIsChosen, out var noUserConstraintsPreventsAction, out _);
            return noUserConstraintsPreventsAction;
        }

        public string GetIntendedActionText(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen)
        {
            GetNoUserConstraintsPreventsActionAndText(intendedUser, userUsedByAdm, allUsersInDevice, password, maxPasswordLength, roleIsChosen, out _, out var text);
            return text;
        }

        private void GetNoUserConstraintsPreventsActionAndText(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen, out bool noUserConstraintsPreventsAction, out string text)
        {
            // A user counts as existing if it matches the account the device is accessed with or
            // appears in the fetched user list. With a null list only the first comparison
            // applies: for example, intended "op", userUsedByAdm "admin" and a null list give
            // false.
            var userAlreadyExists = intendedUser == userUsedByAdm || (allUsersInDevice?.Contains(intendedUser) ?? false);
            var passwordToLong = password != null && password.Length > maxPasswordLength;

			// Checks run in a fixed order and the first failure decides the text: invalid name,
			// then existing user, then password too long, then no role chosen. For example, a
			// 70-character password with a limit of 64 gives the too-long text filled with 64, and
			// a null password never fails the length check.
			if (!userNameValidator.Validate(intendedUser))
			{
                noUserConstraintsPreventsAction = false;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_NoActionUserContainsInvalidSymbols;
			}
			else if (userAlreadyExists)
			{
                noUserConstraintsPreventsAction = false;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_NoActionUserAlreadyExists;
            }
            else if (passwordToLong)
            {
                noUserConstraintsPreventsAction = false;
                text = string.Format(CultureInfo.InvariantCulture, Properties.Resources.DeviceCredentialsAdjustProvide_NoActionPasswordToLong, maxPasswordLength);
            }
            else if (!roleIsChosen)
            {
                noUserConstraintsPreventsAction = false;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_NoActionChooseRole;
            }
            else
            {
                noUserConstraintsPreventsAction = true;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_AddUser;
            }
        }

        private readonly UserNameValidator userNameValidator = new UserNameValidator();
    }
}
