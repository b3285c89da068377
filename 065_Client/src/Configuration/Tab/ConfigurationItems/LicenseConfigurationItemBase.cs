/*
 * Base for configuration items in the Licenses group, with the licenses icon and a
 * system-management permission check. It also gives subclasses a shared helper that logs errors
 * raised while listening to license changes.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class LicenseConfigurationItemBase : StandardConfigurationItemBase
  {
    protected LicenseConfigurationItemBase(IViewService viewService)
        : base(viewService)
    { }

    public override string Group => Resources.Configuration_Group_Licenses;

    public override string IconTemplateKey => IconKeys.LicensesIconTemplate;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      return permissions.CanManageSystem;
    }

    protected static void OnLicenseStatusUpdateError(Exception e)
    {
      // Passes the whole exception and then its message as the two format arguments.
      Log.Error("Exception thrown when listening to license changes. {0} {1}", e, e.Message);
    }
  }
}
