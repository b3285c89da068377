/*
 * Base for configuration items listed in the Device group, using the devices icon from the device
 * icon keys.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.
  UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class DeviceConfigurationItemBase : StandardConfigurationItemBase
  {
    protected DeviceConfigurationItemBase(IViewService viewService)
      : base(viewService)
    {
    }

    public override string Group => Resources.Configuration_Group_Device;

    public override string IconTemplateKey => DeviceIconKeys.Devices;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      // Access is granted only when the user's permissions include system management.
      return permissions.CanManageSystem;
    }
  }
}
