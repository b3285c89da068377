/*
 * Base for configuration items in the Client group, shown with the client icon; unlike the other
 * group bases here, it checks no permission.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class ClientConfigurationItemBase : StandardConfigurationItemBase
  {
    protected ClientConfigurationItemBase(IViewService viewService)
      : base(viewService)
    { }

    public override string Group => Resources.Configuration_Group_Client;

    public override string IconTemplateKey => IconKeys.ClientIconTemplate;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      // Every user has access, whatever flags the permissions DTO holds.
      return true;
    }
  }
}
