/*
 * Manages the trusted users and groups of a server: validating, editing, adding as administrator
 * and removing them. Edits and removals are checked first against three rules: administrators may
 * not be mixed with other identities, protected identities may not be touched, and the last
 * administrators may not be removed. A failed check shows a message box instead. Edits and
 * additions then fetch composite privileges through IConfigureUsers and write them back through
 * the same service. Successfully saved rules are pushed into the shared UserDataManager instance.
 * Dialog view models are created per call by injected factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission.Private.Add;
using Client.Configuration.Server.UserPermission.Private.Edit;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging.Private;
using CA.Core.Properties;
using WindowsClientApi.Common.UserHandling;
using Parameter = Telvonex.Core.Contracts.Parameter;

namespace Client.Configuration.Server.UserPermission.Private
{
    public class UserManagement : IUserManagement
    {
        private readonly IConfigureUsers configureUsers;
        private readonly ICacheService cacheService;
        private readonly IViewService viewService;
        /// <summary>
        /// Factory that builds a new privilege dialog view model around the fetched privileges for
        /// each edit.
        /// </summary>
        private readonly Func<CompositePrivilegesDto, PrivilegeDialogViewModel> privilegeDialogViewModelProvider;
        /// <summary>
        /// Factory that builds a new add-user dialog view model bound to the given server.
        /// </summary>
        private readonly Func<ServerId, AddUserDialogViewModel> addUserDialogViewModelProvider;

        public UserManagement(IConfigureUsers configureUsers, ICacheService cacheService, IViewService viewService,
            Func<CompositePrivilegesDto, PrivilegeDialogViewModel> privilegeDialogViewModelProvider,
            Func<ServerId, AddUserDialogViewModel> addUserDialogViewModelProvider)
        {
            this.configureUsers = configureUsers;
            this.cacheService = cacheService;
            this.viewService = viewService;
            this.privilegeDialogViewModelProvider = privilegeDialogViewModelProvider;
            this.addUserDialogViewModelProvider = addUserDialogViewModelProvider;
        }

        public void OpenAddIdentitiesDialog(Window owner, ServerId serverId)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            Log.Info("ControlEvent - Opening the add user/group dialog");

            // A fresh view model is created for each call, so no dialog state carries over between
            // openings.
            var addUserDialogViewModel = this.addUserDialogViewModelProvider(serverId);

            Log.Info("ControlEvent - Opening the user/group privileges dialog");

            viewService.ShowDialog<AddUserDialog>(owner, addUserDialogViewModel);
        }

        /// <summary>
        /// Returns false when validation fails, when no privileges could be fetched, or when the
        /// dialog is not confirmed. Otherwise it returns the outcome of saving. As the code stands
        /// the result is never null.
        /// </summary>
        public async Task<bool?> EditIdentitiesAsync(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identitiesToEdit, IList<AuthorizationRuleDto> allIdentities, bool getCurrentPrivileges)
        {
            Parameter.RequiresNotNull(owner);

            // An empty or whitespace message means the edit is allowed; any other text is shown to
            // the user and stops the edit.
            var validateErrorMessage = ValidateEdit(serverId, identitiesToEdit, allIdentities);
            if (!string.IsNullOrWhiteSpace(validateErrorMessage))
            {
                viewService.ShowMessageBox(owner, validateErrorMessage, Resources.UserPermissions_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            // A null result means the privileges could not be obtained, and the edit ends quietly
            // because no dialog was shown.
            var compositePrivileges = await configureUsers.GetCompositePrivilegesAsync(owner, serverId, identitiesToEdit, getCurrentPrivileges);
            if (compositePrivileges == null)
            {
                return false;
            }

            var privilegeDialogViewModel = this.privilegeDialogViewModelProvider(compositePrivileges);

            Log.Info("ControlEvent - Opening the user/group privileges dialog");

            var result = viewService.ShowDialog<PrivilegeDialog>(owner, privilegeDialogViewModel);

            // Only an explicit true from the dialog saves; false and null (closed without a
            // result) both discard the changes.
            if (result.HasValue && result.Value)
            {
                // The view model's CompositePrivileges is saved, so anything changed in the dialog
                // is included.
                return await UpdateTrustedUserDBInfoAsync(owner, serverId, privilegeDialogViewModel.CompositePrivileges);
            }

            return false;
        }

        /// <summary>
        /// Checks the rules in a fixed order and returns the message for the first one broken, or
        /// an empty string. A null allIdentities skips every check, because the lockout count needs
        /// the full list.
        /// </summary>
        public string ValidateEdit(ServerId serverId, IList<AuthorizationRuleDto> identitiesToEdit, IList<AuthorizationRuleDto> allIdentities)
        {
            if (allIdentities == null)
                return string.Empty;

            if (MixedAdministratorsWithOthersInList(identitiesToEdit))
                return Resources.UserManagement_CannotEditAdminsWithOthers;

            if (ProtectedIdentityInList(identitiesToEdit))
                return Resources.UserManagement_ProtectedIdentity;

            if (DetectLockoutScenario(identitiesToEdit, allIdentities, serverId))
                return Resources.UserManagement_AdministratorLockoutPrevention;

            return string.Empty;
        }

        /// <summary>
        /// Grants the administrator role directly, without showing the privilege dialog. The list
        /// must be non-null and non-empty.
        /// </summary>
        public async Task<bool> AddIdentitiesAsAdministratorAsync(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identities)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(identities);
            Parameter.Requires(identities.Any());

            var compositePrivileges = await configureUsers.GetCompositePrivilegesAsync(owner, serverId, identities, false);
            if (compositePrivileges == null)
            {
                return false;
            }

            // First throws if the server offers no Administrator role. The role is selected by its
            // Index, not by its position in AvailableRoles.
            var adminRole = compositePrivileges.AvailableRoles.First(role => role.RoleTypeDto == RoleTypeDto.Administrator);
            compositePrivileges.SelectedRole.Value = adminRole.Index;

            return await UpdateTrustedUserDBInfoAsync(owner, serverId, compositePrivileges);
        }

        /// <summary>
        /// Unlike editing, removal checks only the protected and lockout rules, and asks for a
        /// Yes/No confirmation that shows how many identities are selected.
        /// </summary>
        public void RemoveTrustedIdentities(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identitiesToRemove, IList<AuthorizationRuleDto> allIdentities)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            Log.Debug("RemoveTrustedIdentities");

            if (ProtectedIdentityInList(identitiesToRemove))
            {
                ShowProtectedIdentitiesMessageBox(owner);
                return;
            }

            if (DetectLockoutScenario(identitiesToRemove, allIdentities, serverId))
            {
                ShowAdministratorLockoutPreventionMessageBox(owner);
                return;
            }

            var result = viewService.ShowMessageBox(owner, Resources.UserManagement_Warning_Remove.FormatUI(identitiesToRemove.Count), Resources.UserPermissions_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                // The removal runs without being awaited, so this method returns before the server
                // call completes; faults are routed through FailOnFaulted.
                configureUsers.RemoveTrustedIdentitiesAsync(owner, serverId, identitiesToRemove).FailOnFaulted();
            }
        }

        /// <summary>
        /// Saves the privileges on the server and, when rules come back, refreshes the shared
        /// UserDataManager. A null reply counts as failure and leaves the local data untouched.
        /// </summary>
        private async Task<bool> UpdateTrustedUserDBInfoAsync(Window owner, ServerId serverId, CompositePrivilegesDto compositePrivileges)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(compositePrivileges);

            var authorizationRules = await configureUsers.UpdateCompositePrivilegesAsync(owner, serverId, compositePrivileges);
            if (authorizationRules == null)
                return false;

            UserDataManager.Instance.UpdateTrustedUserDBInfo(authorizationRules);

            return true;
        }

        /// <summary>
        /// Counts administrators, as judged by the server's permission cache, once among the
        /// selected identities and once among all identities. Returns true when the two counts are
        /// equal, meaning the selection would take every administrator. For example, 2 selected out
        /// of 2 gives true, and 1 out of 2 gives false.
        /// </summary>
        private bool DetectLockoutScenario(IList<AuthorizationRuleDto> selectedIdentities, IList<AuthorizationRuleDto> allIdentities, ServerId serverId)
        {
            // The cache is fetched per server, so admin status is judged against the server being
            // configured.
            var permissionCache = this.cacheService.GetCache<IUserPermissionCache>(serverId);
            var countAdminIdentities = 0;
            foreach (var selectedIdentity in selectedIdentities)
            {
                var isAdmin = permissionCache.IsAdminBasedOn(selectedIdentity.Id.Value);
                if (isAdmin)
                {
                    ++countAdminIdentities;
                }
            }

            var countTotalDirectAdmins = 0;
            foreach (var identity in allIdentities)
            {
                var isAdmin = permissionCache.IsAdminBasedOn(identity.Id.Value);
                if (isAdmin)
                {
                    ++countTotalDirectAdmins;
                }
            }

            Log.Debug("Result: {0} admins selected out of {1} for principal identity.", countAdminIdentities, countTotalDirectAdmins);

            if (countAdminIdentities == countTotalDirectAdmins)
            {
                return true;
            }

            return false;
        }

        private void ShowProtectedIdentitiesMessageBox(Window owner)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            viewService.ShowMessageBox(owner, Resources.UserManagement_ProtectedIdentity, Resources.UserPermissions_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void ShowAdministratorLockoutPreventionMessageBox(Window owner)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            viewService.ShowMessageBox(owner, Resources.UserManagement_AdministratorLockoutPrevention, Resources.UserPermissions_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private static bool ProtectedIdentityInList(IList<AuthorizationRuleDto> identities)
        {
            foreach (var identity in identities)
            {
                if (identity.IsProtected)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the list holds both administrators and non-administrators. Only
        /// each identity's first role is inspected. For example, 1 administrator among 3 identities
        /// gives true, while 0 or 3 give false, and an empty list gives false.
        /// </summary>
        private static bool MixedAdministratorsWithOthersInList(IList<AuthorizationRuleDto> identities)
        {
            var administratorCounter = 0;
            foreach (var identity in identities)
            {
                if (identity.Roles[0].RoleTypeDto == RoleTypeDto.Administrator)
                {
                    administratorCounter++;
                }
            }

            if ((administratorCounter == 0) || (administratorCounter == identities.Count))
            {
                return false;
            }

            return true;
        }
    }
}
