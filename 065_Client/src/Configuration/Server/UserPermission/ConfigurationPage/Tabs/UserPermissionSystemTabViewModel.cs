/*
 * Supplies the system permission tab, placed fourth by DisplayOrder. Instead of holding a list, it
 * owns one SystemSettingsViewModel and forwards loading, role application and clearing to it,
 * passing the role through unchanged.
 */
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Client.Properties;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    internal class UserPermissionSystemTabViewModel : StaticUserPermissionTabViewModelBase
    {
        public UserPermissionSystemTabViewModel()
        {
            // Created once here and exposed read-only, so the same instance serves every load and
            // clear cycle.
            SystemPrivileges = new SystemSettingsViewModel();
        }

        public override string Title => Resources.System;
        public override string TelemetryName => UserInteractionTelemetryResources.System;
        public override string AutomationId => "system";
        public override int DisplayOrder => 4;

        public SystemSettingsViewModel SystemPrivileges { get; }

        public override void LoadPrivileges(CompositePrivilegesDto identityPrivileges, RoleTypeDto role)
        {
            SystemPrivileges.ParsePrivileges(identityPrivileges, role);
        }

        public override void ApplyRolePrivileges(RoleTypeDto role)
        {
            SystemPrivileges.ApplyRolePrivileges(role);
        }

        public override void ClearPrivileges()
        {
            SystemPrivileges.Clear();
        }
    }
}
