/*
 * Upgrades stored recording user settings from version 0 to 1 by building a new Recording element.
 * Its values come from where version 0 kept them: four panel settings under
 * ExpandablesSettingsData and two directly under the root.
 */
namespace Client.Views.Navigation.Playback.Settings.Private
{
    using System;
    using System.Xml.Linq;

    using Client.Common.Settings;

    using JetBrains.Annotations;

    internal class Version0To1 : SettingUpgradeBase
    {
        #region Properties

        public override int From => 0;

        public override int To => 1;

        public override Type SettingType => typeof(IRecordingUserSettings);

        #endregion Properties

        #region Public methods

        [NotNull]
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            var recordingElement = new XElement("Recording");

            // Older settings may lack ExpandablesSettingsData; in that case only the two
            // root-level values are taken over.
            XElement obsoleteExpandableSettingsDataElement = rootElement.Element("ExpandablesSettingsData");
            if (obsoleteExpandableSettingsDataElement != null)
            {
                CopySubElement(recordingElement, obsoleteExpandableSettingsDataElement, "IsBookmarksExpanded");
                CopySubElement(recordingElement, obsoleteExpandableSettingsDataElement, "IsSmartSearchExpanded");
                CopySubElement(recordingElement, obsoleteExpandableSettingsDataElement, "BookmarksWidth");
                CopySubElement(recordingElement, obsoleteExpandableSettingsDataElement, "SmartSearchWidth");
            }

            CopySubElement(recordingElement, rootElement, "RecordingsVolume");
            CopySubElement(recordingElement, rootElement, "SmartSearchParameters");
            // A new Recording element is returned even when none of the source settings exist.
            return recordingElement;
        }

        #endregion Public methods
    }
}
