/*
 * Upgrades one setting's XML element, with the root element for context, and reports upgrade
 * state.
 */
using System.Xml.Linq;

namespace Client.Common.Settings.Private
{
    internal interface ISettingsUpgrader
    {
        bool IsUpgraded { get; }

        XElement Upgrade(ISettings setting, XElement element, XElement rootElement);

        void CleanUp();
    }
}
