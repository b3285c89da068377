/*
 * Shared base for switch configuration items: it files them under the switch group with the
 * network switch icon, and grants access only when the permissions allow managing the system.
 */
namespace Client.Configuration.Workspace
{
    using Client.Properties;
    using Client.Themes.Svg;
    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

    public abstract class SwitchConfigurationItemBase : ConfigurationItemBase
    {
        public override string Group => Resources.Configuration_Group_Switch;
        public override string IconTemplate => DeviceIconKeys.NetworkSwitch;

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }
    }
}
