/*
 * Upgrades live-view settings from version 1 to 2 in place. A FillMode of None becomes Uniform,
 * while a missing FillMode and every other element pass through unchanged.
 */
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.Views.Settings.Private.LiveView
{
    internal class Version1To2 : SettingUpgradeBase
    {
        public override int From { get { return 1; } }

        public override int To { get { return 2; } }

        public override System.Type SettingType { get { return typeof(ILiveViewUserSettings); } }

        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            var fillMode = element.Element("FillMode");

            if (fillMode != null && fillMode.Value == "None")
            {
                fillMode.Value = "Uniform";
            }

            return element;
        }
    }
}
