/*
 * General client settings stored under an XML "General" root element. XmlSerializer builds the
 * object with the parameterless constructor and then overwrites each property whose element is
 * present.
 */
namespace Client.Application.Settings
{
    using System;
    using System.Xml.Serialization;
    using Telvonex.Core.DependencyInjection;
    using CA.Core.FeatureToggling;
    using Client.Common.Settings;

    [AcmOnly]
    [SingleInstance]
    [XmlRoot("General")]
    public class AcmGeneralClientSettings : ClientSettingsBase, IGeneralClientSettings
    {
        /// <summary>
        /// These defaults stay in force when the XML lacks the element: crash restart on and help
        /// zoom at 100. Other booleans start false and strings null.
        /// </summary>
        public AcmGeneralClientSettings()
        {
            this.AutomaticCrashRestart = true;
            this.HelpZoomLevel = 100;
        }

        /// <summary>
        /// Neither saved nor loaded; it stays TimeSpan.Zero unless code sets it.
        /// </summary>
        [XmlIgnore]
        public TimeSpan TransmitChannelReponseTimeout { get; set; }

        [XmlElement("AutomaticCrashRestart")]
        public bool AutomaticCrashRestart { get; set; }

        [XmlElement("HelpZoomLevel")]
        public int HelpZoomLevel { get; set; }

        [XmlElement("WMIMonitoringDisabled")]
        public bool WMIMonitoringDisabled { get; set; }

        /// <summary>
        /// The element name, not the property name, fixes the stored format, so renaming this
        /// property keeps existing files readable.
        /// </summary>
        [XmlElement("LicensePortalUrl")]
        public string LicensePortalAddress { get; set; }

        [XmlElement("SystemDescriptionPath")]
        public string SystemDescriptionPath { get; set; }

        [XmlElement("LatestOpenedClientFileVersion")]
        public string LatestOpenedClientFileVersion { get; set; }

        [XmlElement("IsUsingConfigurationMenuCompactMode")]
        public bool IsUsingConfigurationMenuCompactMode { get; set; }

        [XmlElement("IsUsingLogMenuCompactMode")]
        public bool IsUsingLogMenuCompactMode { get; set; }
    }
}
