/*
 * Base for configuration items listed in the Body Worn group, shown with the body-worn metadata
 * list icon.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class BodyWornConfigurationItemBase : StandardConfigurationItemBase
  {
    protected BodyWornConfigurationItemBase(IViewService viewService)
        : base(viewService)
    { }

    public override string Group => Resources.Configuration_Group_BodyWorn;

    public override string IconTemplateKey => IconKeys.ListBodyWornMetadataIconTemplate;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      // Access is granted only when the user's permissions include system management.
      return permissions.CanManageSystem;
    }
  }
}
