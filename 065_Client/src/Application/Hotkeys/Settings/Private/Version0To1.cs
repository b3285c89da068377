/*
 * Settings upgrade step that takes hotkey settings from version 0 to version 1.
 */
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.Application.Hotkeys.Settings.Private
{
    internal class Version0To1 : SettingUpgradeBase
    {
        public override int From => 0;
        public override int To => 1;
        public override System.Type SettingType => typeof(IHotkeyClientSettings);

        /// <summary>
        /// Builds a fresh Hotkey element and copies the Hotkeys, LoadDefaultHotkeys and
        /// UpgradeHotkeys children into it from the root element. These are the element names that
        /// HotkeyClientSettings serializes.
        /// </summary>
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            var newElement = new XElement("Hotkey");
            CopySubElement(newElement, rootElement, "Hotkeys");
            CopySubElement(newElement, rootElement, "LoadDefaultHotkeys");
            CopySubElement(newElement, rootElement, "UpgradeHotkeys");
            return newElement;
        }
    }
}
