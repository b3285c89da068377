/*
 * Base for configuration items listed in the Recordings group, shown with the recordings icon.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab.ConfigurationItems
{
  public abstract class RecordingConfigurationItemBase : StandardConfigurationItemBase
  {
    protected RecordingConfigurationItemBase(IViewService viewService)
        : base(viewService)
    { }

    public override string Group => Resources.Configuration_Group_Recordings;

    public override string IconTemplateKey => IconKeys.RecordingsIconTemplate;

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      // Unlike most groups, access depends on camera-management permission rather than system
      // management.
      return permissions.CanManageCameras;
    }
  }
}
