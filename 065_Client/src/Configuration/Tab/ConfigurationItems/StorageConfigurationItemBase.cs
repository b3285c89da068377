/*
 * Base for configuration items listed in the Storage group of the configuration menu, shown with
 * the storage icon.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class StorageConfigurationItemBase : StandardConfigurationItemBase
  {
    protected StorageConfigurationItemBase(IViewService viewService)
      : base(viewService)
    { }

    public override string Group => Resources.Configuration_Group_Storage;

    public override string IconTemplateKey => IconKeys.StorageIconTemplate;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      // Access is granted only when the user's permissions include system management.
      return permissions.CanManageSystem;
    }
  }
}
