/*
 * Base for configuration items in the group titled by the Server resource, shown with the server
 * icon.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class ServerConfigurationItemBase : StandardConfigurationItemBase
  {
    protected ServerConfigurationItemBase(IViewService viewService)
      : base(viewService)
    { }

    public override string Group => Resources.Server;

    public override string IconTemplateKey => IconKeys.ServerIconTemplate;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      // Access is granted only when the user's permissions include system management.
      return permissions.CanManageSystem;
    }
  }
}
