/*
 * Holds the remove-user rules: the page title, the flags that hide both the password column and
 * role settings, and a per-device check of whether a CSV row's user may be removed. The public
 * methods accept the password, length limit and role arguments but do not pass them to the check.
 */
using System.Collections.Generic;
using Client.Common.UI.ValidationRules;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal class ActionTypeSpecificRemoveUser : IActionTypeSpecific
    {
        public string Title => Properties.Resources.DeviceCredentialsAdjust_RemoveUser;

        public bool ShowPasswordColumn => false;

        public bool ShowRoleSettings => false;

        public bool NoUserConstraintsPreventsAction(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen)
        {
            GetNoUserConstraintsPreventsActionAndText(intendedUser, userUsedByAdm, allUsersInDevice, out var noUserConstraintsPreventsAction, out _);
            return noUserConstraintsPreventsAction;
        }

        public string GetIntendedActionText(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen)
        {
            GetNoUserConstraintsPreventsActionAndText(intendedUser, userUsedByAdm, allUsersInDevice, out _, out var text);
            return text;
        }

        private void GetNoUserConstraintsPreventsActionAndText(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, out bool noUserConstraintsPreventsAction, out string text)
        {
            // Removing the account the device is accessed with is refused.
            var wouldDeleteUsedByAdm = intendedUser == userUsedByAdm;
            // Non-existence is concluded only when a fetched user list is present. With a null
            // list, removing any other valid name is allowed: for example, intended "guest" with a
            // null list ends in the final branch with true.
            var wouldDeleteUserDoesNotExists = intendedUser != userUsedByAdm && allUsersInDevice != null && !(allUsersInDevice.Contains(intendedUser));

			// The first matching condition wins: invalid name, then the access account, then an
			// unknown user.
			if (!userNameValidator.Validate(intendedUser))
			{
                noUserConstraintsPreventsAction = false;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_NoActionUserContainsInvalidSymbols;
			}
			else if (wouldDeleteUsedByAdm)
			{
                noUserConstraintsPreventsAction = false;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_NoActionUserUsedByAdm;
			}
			else if (wouldDeleteUserDoesNotExists)
			{
                noUserConstraintsPreventsAction = false;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_NoActionUserUserDoesNotExist;
			}
			else
			{
                noUserConstraintsPreventsAction = true;
                text = Properties.Resources.DeviceCredentialsAdjustProvide_RemoveUser;
			}

		}

        private readonly UserNameValidator userNameValidator = new UserNameValidator();
    }
}
