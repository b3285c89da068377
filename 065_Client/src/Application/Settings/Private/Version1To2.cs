/*
 * Upgrades general user settings from format 1 to 2 by renaming the navigation item value
 * ViewsAndCameras to ViewsAndCamerasAndDashboards.
 */
namespace Client.Application.Settings.Private;

using System.Xml.Linq;
using Client.Common.Settings;

internal class Version1To2 : SettingUpgradeBase
{
    public override int From => 1;

    public override int To => 2;

    public override Type SettingType => typeof(IGeneralUserSettings);

    public override XElement Upgrade(XElement element, XElement rootElement)
    {
        XElement view = element.Element(nameof(IGeneralUserSettings.NavigationItemType));
        // A missing element or any other value passes through unchanged. The element is edited in
        // place and the same instance is returned.
        if (view != null && view.Value == "ViewsAndCameras")
        {
            view.Value = "ViewsAndCamerasAndDashboards";
        }

        return element;
    }
}
