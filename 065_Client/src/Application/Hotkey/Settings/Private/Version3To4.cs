/*
 * Hotkey settings upgrade from version 3 to version 4. It deletes the entries whose Name child
 * holds one of eight device action names, then returns the same element, changed in place.
 */
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.Application.Hotkey.Settings.Private;

internal class Version3To4 : SettingUpgradeBase
{
    /// <inheritdoc />
    public override int From => 3;

    /// <inheritdoc />
    public override int To => 4;

    /// <inheritdoc />
    public override Type SettingType => typeof(IHotkeySettings);

    /// <inheritdoc />
    public override XElement Upgrade(XElement element, XElement rootElement)
    {
        // Descendants().Elements() reaches only elements at least two levels below element, so
        // direct children are never tested. Name values must match exactly, including case.
        // Elements without a Name child are kept, and matching elements are removed together with
        // their subtrees.
        element
            .Descendants()
            .Elements()
            .Where(
                x =>
                    x.Element("Name")?.Value is "DeviceAdd"
                    || x.Element("Name")?.Value is "DeviceAddFromIPRange"
                    || x.Element("Name")?.Value is "DeviceAddFromAddress"
                    || x.Element("Name")?.Value is "DeviceRemove"
                    || x.Element("Name")?.Value is "DeviceSetDateAndTime"
                    || x.Element("Name")?.Value is "DeviceEnterAddress"
                    || x.Element("Name")?.Value is "DeviceEnterCredentials"
                    || x.Element("Name")?.Value is "DeviceCreateReport"
            )
            .Remove();

        return element;
    }
}
