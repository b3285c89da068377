/*
 * Upgrades live-view settings from version 0 to 1 by building a fresh LiveView element from three
 * children of the root element. Each child is read under its old name and placed under the name
 * the current serializer reads.
 */
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.Views.Settings.Private.LiveView
{
    internal class Version0To1 : SettingUpgradeBase
    {
        public override int From { get { return 0; } }

        public override int To { get { return 1; } }

        public override System.Type SettingType { get { return typeof(ILiveViewUserSettings); } }

        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            var newDocument = new XElement("LiveView");
            CopySubElement(newDocument, rootElement, "LiveViewVolume", "Volume");
            CopySubElement(newDocument, rootElement, "LiveViewIsMuted", "Muted");
            CopySubElement(newDocument, rootElement, "SalvobarhParameters", "SalvoBarParameters");
            return newDocument;
        }
    }
}
