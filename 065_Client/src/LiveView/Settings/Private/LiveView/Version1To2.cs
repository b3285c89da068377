using System;
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.LiveView.Settings.Private.LiveView
{
    class Version1To2 : SettingUpgradeBase
    {
        public override int From => 1;

        public override int To => 2;

        public override Type SettingType => typeof(ILiveViewUserSettings);

        /// <summary>
        /// Upgrades an element.
        /// </summary>
        /// <param name="element">Old element that needs upgrading.</param>
        /// <param name="rootElement">The root element.</param>
        /// <returns>The upgraded element.</returns>
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            // Only a FillMode of None is changed, to Uniform; a missing element or any other value
            // passes through unchanged.
            var fillmode = element.Element("FillMode");
            if (fillmode != null && fillmode.Value == "None")
            {
                fillmode.Value = "Uniform";
            }
            return element;
        }
    }
}
