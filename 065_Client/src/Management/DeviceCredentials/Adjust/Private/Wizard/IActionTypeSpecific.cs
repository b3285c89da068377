/*
 * Supplies per-action-type settings: a title, whether the password column and the role settings
 * are shown, and two methods over the same inputs. One returns the NoUserConstraintsPreventsAction
 * bool, and the other returns the intended action text.
 */
using System.Collections.Generic;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal interface IActionTypeSpecific
    {
        string Title { get; }

        bool ShowPasswordColumn { get; }

        bool ShowRoleSettings { get; }

        bool NoUserConstraintsPreventsAction(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen);

        string GetIntendedActionText(string intendedUser, string userUsedByAdm, List<string> allUsersInDevice, string password, int maxPasswordLength, bool roleIsChosen);
    }
}
