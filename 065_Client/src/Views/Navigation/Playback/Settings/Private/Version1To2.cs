/*
 * Converts stored recording settings XML from format version 1 to 2 for IRecordingClientSettings;
 * From, To and SettingType say when this step applies, and Upgrade edits the given element in
 * place and returns that same element.
 */
using System;
using System.Xml.Linq;
using Client.Common.Settings;

namespace Client.Views.Navigation.Playback.Settings.Private
{
    /// <summary>
    /// Updates the <see cref="RecordingClientSettings"/> from format version 1 to format version 2.
    /// </summary>
    internal class Version1To2 : SettingUpgradeBase
    {
        /// <inheritdoc/>
        public override int From
        {
            get { return 1; }
        }

        /// <inheritdoc/>
        public override int To
        {
            get { return 2; }
        }

        /// <inheritdoc/>
        public override Type SettingType
        {
            get
            {
                return typeof(IRecordingClientSettings);
            }
        }

        /// <inheritdoc/>
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            var cameraFrameRateLimitElement = element.Element("CameraFrameRateLimit");

            if (cameraFrameRateLimitElement != null)
            {
                // Only an exact stored value of "60" is raised to "120". Any other value, or a
                // missing element, is left unchanged, so other custom limits survive the upgrade.
                if (cameraFrameRateLimitElement.Value == "60")
                {
                    cameraFrameRateLimitElement.Value = "120";
                }
            }

            return element;
        }
    }
}
