/*
 * Holds one on/off component permission whose value lives in a ComponentPrivilegeBoolDto, first
 * built from the config's server, permission and default value. SetSharedPrivilege swaps in a
 * persisted DTO of the same type, so later reads and writes go to it. A DTO of any other type is
 * only logged, and the current DTO is kept. ResetSelectedValue writes the default back into
 * whichever DTO is current at that moment.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.ComponentPermissions
{
    using Telvonex.Core.Logging;

    using WindowsClientApi.Common.UserHandling.Component;
    using WindowsClientApi.Services.ComponentPermissions.Dtos;

    using static Telvonex.Core.Text.Txt;

    public class BoolConfiguration : PermissionConfigurationBase
    {
        private readonly bool defaultValue;

        private ComponentPrivilegeBoolDto componentPrivilege;

        public BoolConfiguration(string componentId, ComponentPermissionBoolConfigDto configDto)
        {
            this.PermissionId = configDto.PermissionId;
            this.DisplayName = configDto.Name;
            this.defaultValue = configDto.DefaultValue;

            this.componentPrivilege = new ComponentPrivilegeBoolDto(
                    configDto.ServerId,
                    componentId,
                    this.PermissionId,
                    this.defaultValue);
        }

        public bool SelectedValue
        {
            // An unset value reads as false, whatever the configured default is.
            get => this.componentPrivilege.PrivilegeValue.Value ?? false;
            set => this.componentPrivilege.PrivilegeValue.Value = value;
        }

        public override ComponentPrivilegeDto Privilege => this.componentPrivilege;

        internal override void ResetSelectedValue() => this.SelectedValue = this.defaultValue;

        internal override void SetSharedPrivilege(ComponentPrivilegeDto sharedPrivilege)
        {
            if (sharedPrivilege is ComponentPrivilegeBoolDto boolPrivilege)
            {
                // After this swap, SelectedValue reads and writes this shared instance, so changes
                // land in that object.
                this.componentPrivilege = boolPrivilege;
                return;
            }

            Log.Warn(I(
                $"Found mismatching types between latest registered component permission setting (type {this.GetType().Name})",
                $" and persisted value from backend (type {sharedPrivilege.GetType().Name}); reverting to default value for {this.PermissionId}."));
        }
    }
}
