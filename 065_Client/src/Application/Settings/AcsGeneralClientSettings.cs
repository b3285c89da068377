using Telvonex.Core.DependencyInjection;
using Client.Common.Settings;
using System.Xml.Serialization;

namespace Client.Application.Settings
{
    /// <summary>
    /// ACS implementation of <see cref="IGeneralClientSettings"/>. 
    /// This class manages settings that depend on the usage of ACS.
    /// </summary>
    [SingleInstance]
    [XmlRoot("General")]
    public class AcsGeneralClientSettings : ClientSettingsBase, IGeneralClientSettings
    {
        /// <summary>
        /// Load default values.
        /// </summary>
        public AcsGeneralClientSettings()
        {
            // These defaults apply only when a stored setting does not override them. "0.0" means
            // no recording has been opened yet.
            this.AutomaticCrashRestart = true;
            // A percentage, so 100 is normal size.
            this.HelpZoomLevel = 100;
            this.LatestOpenedClientFileVersion = "0.0";
        }

        /// <summary>
        /// Whether automatic restart functionality is enabled for the client.
        /// </summary>
        [XmlElement("AutomaticCrashRestart")]
        [TelemetrySettingsProperty("AutomaticCrashRestart", true)]
        public bool AutomaticCrashRestart { get; set; }

        /// <summary>
        /// Remembered zoom level for help view
        /// </summary>
        [XmlElement("HelpZoomLevel")]
        public int HelpZoomLevel { get; set; }

        /// <summary>
        /// Whether WMI queries to cameras are disabled
        /// </summary>
        [XmlElement("WMIMonitoringDisabled")]
        [TelemetrySettingsProperty("WMIMonitoringDisabled", false)]
        public bool WMIMonitoringDisabled { get; set; }

        /// <summary>
        /// Address of the license portal where the license settings page is.
        /// </summary>
        [XmlElement("LicensePortalUrl")]
        public string LicensePortalAddress { get; set; }

        /// <summary>
        /// Path to the system description help article.
        /// </summary>
        [XmlElement("SystemDescriptionPath")]
        public string SystemDescriptionPath { get; set; }

        /// <summary>
        /// The file version string of the last client recording that was 
        /// opened in the client.
        /// </summary>
        [XmlElement("LatestOpenedClientFileVersion")]
        public string LatestOpenedClientFileVersion { get => Get<string>(); set => Set(value); }
    }
}
