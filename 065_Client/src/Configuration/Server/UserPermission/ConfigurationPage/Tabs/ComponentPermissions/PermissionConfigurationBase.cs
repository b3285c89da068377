/*
 * Contract for one component permission: its id and label, the privilege DTO that carries its
 * value, resetting its selected value, and adopting a shared persisted privilege.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.ComponentPermissions
{
    using WindowsClientApi.Common.UserHandling.Component;

    public abstract class PermissionConfigurationBase
    {
        public string PermissionId { get; set; }

        public string DisplayName { get; set; }

        public abstract ComponentPrivilegeDto Privilege { get; }

        internal abstract void ResetSelectedValue();

        internal abstract void SetSharedPrivilege(ComponentPrivilegeDto sharedPrivilege);
    }
}
