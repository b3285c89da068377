using System;
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.LiveView.Settings.Private.LiveView
{
    /// <summary>
    /// Class managing migration from version zero (old local storage nomenclature) to version one (new local storage nomenclature)
    /// </summary>
    class Version0To1 : SettingUpgradeBase
    {
        /// <summary>
        /// Gets the version this upgrader is upgrading from.
        /// </summary>
        /// <value>
        /// From which version.
        /// </value>
        public override int From => 0;

        /// <summary>
        /// Gets the version this upgrader is upgrading to.
        /// </summary>
        /// <value>
        /// To which version.
        /// </value>
        public override int To => 1;

        /// <summary>
        /// Gets the settings type this upgrader is working with.
        /// </summary>
        /// <value>
        /// The settings.
        /// </value>
        public override Type SettingType => typeof(ILiveViewUserSettings);

        /// <summary>
        /// Upgrades an element.
        /// </summary>
        /// <param name="element">Old element that needs upgrading.</param>
        /// <param name="rootElement">The root element.</param>
        /// <returns>
        /// The upgraded element.
        /// </returns>
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            // Builds a fresh LiveView element from the root's old top-level names, renaming each
            // to its new name; the element argument is not used.
            const string LiveViewString = "LiveView";
            var newElement = new XElement(LiveViewString);
            
            CopySubElement(newElement, rootElement, "LiveViewVolume", "Volume");
            CopySubElement(newElement, rootElement, "LiveViewIsMuted", "Muted");
            // The old name SalvobarhParameters is matched as it stands, since it has to equal the
            // key stored in older files.
            CopySubElement(newElement, rootElement, "SalvobarhParameters", "SalvoBarParameters");
            
            return newElement;
        }
    }
}
