/*
 * A tab of the user permission page with ordering and automation metadata; privileges are loaded
 * for a role, applied per role, or cleared.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage;

using WindowsClientApi.Common.UserHandling;

internal interface IUserPermissionTabItem
{
    string Title { get; }
    string TelemetryName { get; }
    string AutomationId { get; }
    int DisplayOrder { get; }
    bool HasPermissionDataForCurrentRole { get; }

    void LoadPrivileges(CompositePrivilegesDto identityPrivileges, RoleTypeDto role);
    void ApplyRolePrivileges(RoleTypeDto role);
    void ClearPrivileges();
}
