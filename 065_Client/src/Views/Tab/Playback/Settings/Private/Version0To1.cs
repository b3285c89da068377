/*
 * Upgrade step from settings version 0 to 1 for IRecordingUserSettings that builds a fresh
 * Recording element from data found elsewhere under the root, not from the element passed in.
 */
using System;
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.Views.Tab.Playback.Settings.Private
{
    internal class Version0To1 : SettingUpgradeBase
    {
        /// <inheritdoc />
        public override int From { get { return 0; } }

        /// <inheritdoc />
        public override int To { get { return 1; } }

        /// <inheritdoc />
        public override Type SettingType { get { return typeof(IRecordingUserSettings); } }

        /// <inheritdoc />
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            // The incoming element is never read; the result is always a new Recording element.
            var newElement = new XElement("Recording");

            // The four panel values are copied only when ExpandablesSettingsData exists under the
            // root, while RecordingsVolume and SmartSearchParameters are passed to CopySubElement
            // regardless.
            var expandablesSettingsData = rootElement.Element("ExpandablesSettingsData");
            if (expandablesSettingsData is not null)
            {
                CopySubElement(newElement, expandablesSettingsData, "IsBookmarksExpanded");
                CopySubElement(newElement, expandablesSettingsData, "IsSmartSearchExpanded");
                CopySubElement(newElement, expandablesSettingsData, "BookmarksWidth");
                CopySubElement(newElement, expandablesSettingsData, "SmartSearchWidth");
            }

            CopySubElement(newElement, rootElement, "RecordingsVolume");
            CopySubElement(newElement, rootElement, "SmartSearchParameters");

            return newElement;
        }
    }
}
