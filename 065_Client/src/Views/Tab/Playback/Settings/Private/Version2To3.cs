/*
 * Upgrade step from version 2 to 3 of the Recording settings XML that rewrites a
 * MediaContainerFormat of AVI to PDF in place and returns the same element.
 */
using System;
using System.Xml.Linq;
using Client.Common.Settings;
using AcsCore.Export;

namespace Client.Views.Tab.Playback.Settings.Private
{
    internal class Version2To3 : SettingUpgradeBase
    {
        /// <inheritdoc />
        public override int From { get { return 2; } }

        /// <inheritdoc />
        public override int To { get { return 3; } }

        /// <inheritdoc />
        public override Type SettingType { get { return typeof(IRecordingUserSettings); } }

        /// <inheritdoc />
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            var mediaContainerFormatElement = element.Element("MediaContainerFormat");
            // A missing or empty MediaContainerFormat leaves the element untouched.
            if (string.IsNullOrEmpty(mediaContainerFormatElement?.Value))
            {
                return element;
            }

            // Upgrade from previous default AVI to editable PDF
            if (mediaContainerFormatElement.Value == MediaContainerFormat.AVI.ToString())
            {
                // Unlike Version1To2, this replaces AVI whatever AddDigitalSignature holds; any
                // other format value passes through unchanged.
                mediaContainerFormatElement.Value = MediaContainerFormat.PDF.ToString();
            }

            return element;
        }
    }
}
