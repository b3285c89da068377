using System.Xml.Serialization;
using CA.Core.FeatureToggling;
using Client.Common.Settings;
using Telvonex.Core.DependencyInjection;

namespace Client.Views.Navigation.Playback.Settings
{
    /// <summary>
    /// Represents the client settings specifically for the Recordings in the camera view. This 
    /// an XML serialized ACS setting configuration file that is located on the client machine.
    /// </summary>
    [XmlRoot("Recording")]
    [SingleInstance]
    [AcsOnly]
    public class RecordingClientSettings : ClientSettingsBase, IRecordingClientSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingClientSettings"/> class.
        /// </summary>
        public RecordingClientSettings()
        {
            // Default limits used when no settings file supplies values: 120 per camera and 600 in
            // total frame rate, and 10 * 1024 * 1024 = 10,485,760 for total data rate.
            this.CameraFrameRateLimit = 120;
            this.TotalFrameRateLimit = 600;
            this.TotalDataRateLimit = 10 * 1024 * 1024;
        }

        /// <inheritdoc/>
        public override int Version
        {
            get
            {
                // Must match the To value of the newest upgrade step (Version1To2), so files at
                // version 1 are brought up to this format.
                return 2;
            }
        }

        /// <inheritdoc/>
        [XmlElement("CameraFrameRateLimit")]
        public uint CameraFrameRateLimit { get; set; }

        /// <inheritdoc/>
        [XmlElement("TotalDataRateLimit")]
        public uint TotalDataRateLimit { get; set; }

        /// <inheritdoc/>
        [XmlElement("TotalFrameRateLimit")]
        public uint TotalFrameRateLimit { get; set; }
    }
}
