/*
 * Stores per-user Management settings, serialized as XML under a "Management" root: default
 * directories for file pickers and a UseSimpleIPDialog flag. Each property reads and writes
 * through the base class's Get and Set. The directory getters pass the stored path through
 * PathUtilities.GetSafePath on every read. The constructor and LoadDefault both call
 * ResetToDefault, so a new instance and a reset instance start from the same values.
 */
namespace Client.Management.Settings
{
    using CA.Core.IO;
    using System.Xml.Serialization;
    using Telvonex.Core.DependencyInjection;
    using Client.Common.Settings;
    using CA.Core.FileSystem;

    [SingleInstance]
    [XmlRoot("Management")]
    public class ManagementUserSettings : UserSettingsBase, IManagementUserSettings
    {
        /// <summary>
        /// XmlSerializer calls this parameterless constructor first and then sets only the elements
        /// present in the file, so any element missing from the XML keeps the default set here.
        /// </summary>
        public ManagementUserSettings()
        {
            this.ResetToDefault();
        }

        [XmlElement("DefaultFirmwareFileDirectory")]
        public string DefaultFirmwareFileDirectory
        {
            // The stored value is not changed; only the returned path is passed through
            // GetSafePath, and this happens on each read.
            get => PathUtilities.GetSafePath(this.Get<string>());
            set => this.Set(value);
        }

        [XmlElement("DefaultAcapApplicationDirectory")]
        public string DefaultAcapApplicationDirectory
        {
            get => PathUtilities.GetSafePath(this.Get<string>());
            set => this.Set(value);
        }

        [XmlElement("DefaultParameterFileDirectory")]
        public string DefaultParameterFileDirectory
        {
            get => PathUtilities.GetSafePath(this.Get<string>());
            set => this.Set(value);
        }

        [XmlElement("DefaultDeviceReportingDirectory")]
        public string DefaultDeviceReportingDirectory
        {
            get => PathUtilities.GetSafePath(this.Get<string>());
            set => this.Set(value);
        }

        [XmlElement("DefaultCertificateImportDirectory")]
        public string DefaultCertificateImportDirectory
        {
            get => PathUtilities.GetSafePath(this.Get<string>());
            set => this.Set(value);
        }

        [XmlElement("DefaultIssuedCustomCertificateSaveDirectory")]
        public string DefaultIssuedCustomCertificateSaveDirectory
        {
            get => PathUtilities.GetSafePath(this.Get<string>());
            set => this.Set(value);
        }

        [XmlElement("DefaultDeviceExportImportDirectory")]
        public string DefaultDeviceExportImportDirectory
        {
            get => PathUtilities.GetSafePath(this.Get<string>());
            set => this.Set(value);
        }

        [XmlElement("UseSimpleIPDialog"), TelemetrySettingsProperty("UseSimpleIPDialog", true)]
        public bool UseSimpleIPDialog
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public override void LoadDefault()
        {
            // The base reset runs first, so the values set in ResetToDefault are applied last and
            // take precedence over anything the base sets.
            base.LoadDefault();
            this.ResetToDefault();
        }

        private void ResetToDefault()
        {
            this.UseSimpleIPDialog = true;
            // My Documents is read once here and then assigned as the default for each directory
            // setting below.
            string documentPath = PathUtilities.GetMyDocumentsPath();
            this.DefaultFirmwareFileDirectory = documentPath;
            this.DefaultAcapApplicationDirectory = documentPath;
            this.DefaultParameterFileDirectory = documentPath;
            this.DefaultDeviceExportImportDirectory = documentPath;
            this.DefaultDeviceReportingDirectory = documentPath;
            this.DefaultCertificateImportDirectory = documentPath;
        }
    }
}
