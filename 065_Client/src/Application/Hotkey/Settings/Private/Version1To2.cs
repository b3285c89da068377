using System;
using System.Linq;
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.Application.Hotkey.Settings.Private
{
    /// <summary>
    /// Handles upgrade from version 1 to version 2
    /// </summary>
    internal class Version1To2 : SettingUpgradeBase
    {
        public override int From
        {
            get { return 1; }
        }

        public override int To
        {
            get { return 2; }
        }

        public override Type SettingType
        {
            get { return typeof(IHotkeySettings); }
        }

        /// <summary>
        /// Upgrades the specified element from version 1 to version 2.
        /// Corrects an error changing hotkey to view 4 to 1. 
        /// In version 1 the hotkey is set to "CONTROL+ALT+RANGE" it should be "CONTROL+SHIFT+RANGE"
        /// </summary>
        /// <param name="element">The element describing the setting(only this element).</param>
        /// <param name="rootElement">The root element of the settings xml file.</param>
        /// <returns>
        /// The upgraded element.
        /// </returns>
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            // Searches the whole setting but changes only the first element whose text matches
            // exactly and case-sensitively; further matches are left as they are. The element is
            // changed in place and returned.
            var incorrectValue = element.Descendants().FirstOrDefault(e => e.Value == "CONTROL+ALT+RANGE");
            if (incorrectValue != null)
            {
                incorrectValue.Value = "CONTROL+SHIFT+RANGE";
            }

            return element;
        }
    }
}
