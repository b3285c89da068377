/*
 * Base for configuration items listed in the Analytics group of the configuration menu, shown with
 * the analytics icon.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class AnalyticsConfigurationItemBase : StandardConfigurationItemBase
  {
    protected AnalyticsConfigurationItemBase(IViewService viewService)
        : base(viewService)
    { }

    public override string Group => Resources.Configuration_Group_Analytics;

    public override string IconTemplateKey => IconKeys.AnalyticsIconTemplate;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      // Access is granted only when the user's permissions include system management.
      return permissions.CanManageSystem;
    }
  }
}
