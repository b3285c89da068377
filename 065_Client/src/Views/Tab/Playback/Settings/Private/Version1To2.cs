using System;
using System.Xml.Linq;
using Client.Common.Settings;
using AcsCore.Export;

namespace Client.Views.Tab.Playback.Settings.Private
{
    /// <summary>
    /// Version 1 to 2 replaces AVI with PDF, but only when no digital signature was requested. AVI
    /// with a signature stays as it is.
    /// </summary>
    internal class Version1To2 : SettingUpgradeBase
    {
        /// <inheritdoc />
        public override int From { get { return 1; } }

        /// <inheritdoc />
        public override int To { get { return 2; } }

        /// <inheritdoc />
        public override Type SettingType { get { return typeof(IRecordingUserSettings); } }

        /// <inheritdoc />
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            // Resolve and deserialize element values
            var addDigitalSignatureElement = element.Element("AddDigitalSignature");
            bool addDigitalSignature = ConvertToBool(addDigitalSignatureElement);

            var mediaContainerFormatElement = element.Element("MediaContainerFormat");
            // A missing or empty MediaContainerFormat leaves the element untouched.
            if (string.IsNullOrEmpty(mediaContainerFormatElement?.Value))
            {
                return element;
            }

            // Upgrade 'Digital Signature' and 'Media Format' (Old Values only)
            if (mediaContainerFormatElement.Value == MediaContainerFormat.AVI.ToString() &&
                !addDigitalSignature)
            {
                mediaContainerFormatElement.Value = MediaContainerFormat.PDF.ToString();
            }

            return element;
        }

        /// <summary>
        /// Converts an XML element to a boolean value.
        /// </summary>
        /// <remarks>This method determines whether the value of the specified XML element  represents
        /// the boolean value "true". If the element is <see langword="null"/> or its value is not "true", the method returns <see
        /// langword="false"/>.</remarks>
        /// <param name="element">The XML element to convert to a boolean. The element's value is expected to be "true" to return <see
        /// langword="true"/>; otherwise, <see langword="false"/>.</param>
        /// <returns><see langword="true"/> if the XML element's value is "true"; otherwise, <see langword="false"/>.</returns>
        private bool ConvertToBool(XElement element)
        {
            // The match is exact and case-sensitive: only "true" gives true. "True", "1", an empty
            // value or a missing element all give false.
            return element?.Value == "true";
        }
    }
}
