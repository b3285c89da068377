/*
 * Base for configuration items listed in the Connected Services group of the configuration menu,
 * shown with the connected-services icon.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class ConnectedServicesConfigurationItemBase : StandardConfigurationItemBase
  {
    protected ConnectedServicesConfigurationItemBase(IViewService viewService)
        : base(viewService)
    { }

    public override string Group => Resources.Configuration_Group_ConnectedServices;

    public override string IconTemplateKey => IconKeys.ConnectedServicesIconTemplate;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      // Access is granted only when the user's permissions include system management.
      return permissions.CanManageSystem;
    }
  }
}
