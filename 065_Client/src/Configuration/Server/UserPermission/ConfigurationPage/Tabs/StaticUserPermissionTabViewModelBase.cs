/*
 * Abstract base for permission tabs that are not tied to a device: each subclass supplies its
 * title, identifiers and display order, and loads, re-applies and clears privileges taken from a
 * CompositePrivilegesDto.
 */
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    /// <summary>
    /// Base class for static (non-device) user permission tab view models.
    /// </summary>
    internal abstract class StaticUserPermissionTabViewModelBase : ViewModelBase, IStaticUserPermissionTabItem
    {
        public abstract string Title { get; }

        public abstract string TelemetryName { get; }

        public abstract string AutomationId { get; }

        public abstract int DisplayOrder { get; }

        /// <summary>
        /// Defaults to true; a subclass overrides it to report otherwise.
        /// </summary>
        public virtual bool HasPermissionDataForCurrentRole => true;

        public abstract void LoadPrivileges(CompositePrivilegesDto identityPrivileges, RoleTypeDto role);

        /// <summary>
        /// Empty by default, so tabs with no role-dependent state need not override it.
        /// </summary>
        public virtual void ApplyRolePrivileges(RoleTypeDto role)
        {
        }

        public abstract void ClearPrivileges();
    }
}
