using System;
using System.Linq;
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.Application.Hotkey.Settings.Private
{
    /// <summary>
    /// Handles upgrade from version 2 to version 3
    /// </summary>
    internal class Version2To3 : SettingUpgradeBase
    {
        public override int From
        {
            get { return 2; }
        }

        public override int To
        {
            get { return 3; }
        }

        public override Type SettingType
        {
            get { return typeof(IHotkeySettings); }
        }

        /// <summary>
        /// Upgrades the specified element from version 2 to version 3.
        /// In version 3 we change the default hotkey for PreviousEvent from CONTROL+SHIFT+P to CONTROL+ALT+P and hotkey for NextEvent from CONTROL+SHIFT+N to CONTROL+ALT+N
        /// </summary>
        /// <param name="element">The element describing the setting(only this element).</param>
        /// <param name="rootElement">The root element of the settings xml file.</param>
        /// <returns>
        /// The upgraded element.
        /// </returns>
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            // Scoped to the PreviousEvent entry so other actions stored with the same keys keep
            // them. Only the first entry of that name and its first matching value change; entries
            // without a Name child are skipped.
            var incorrectValue = element.Descendants().Elements()
                .FirstOrDefault(x => x.Element("Name")?.Value == "PreviousEvent")?.Descendants()
                .FirstOrDefault(e => e.Value == "CONTROL+SHIFT+P");
            if (incorrectValue != null)
            {
                incorrectValue.Value = "CONTROL+ALT+P";
            }

            // Same rule for the NextEvent entry.
            var incorrectSecondValue = element.Descendants().Elements()
                .FirstOrDefault(x => x.Element("Name")?.Value == "NextEvent")?.Descendants()
                .FirstOrDefault(e => e.Value == "CONTROL+SHIFT+N");
            if (incorrectSecondValue != null)
            {
                incorrectSecondValue.Value = "CONTROL+ALT+N";
            }

            // Entries named NavigateToCamera or NavigateToView are dropped, not converted; Remove
            // takes each one out of its parent.
            element.Descendants().Elements().Where(x => x.Element("Name")?.Value == "NavigateToCamera" || x.Element("Name")?.Value == "NavigateToView").Remove();
            return element;
        }
    }
}
