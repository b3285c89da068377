namespace Client.Recording.Settings
{
	using System.Xml.Serialization;

	using CA.Core.FeatureToggling;

	using Client.Common.Settings;

	using Telvonex.Core.DependencyInjection;

	/// <summary>
	/// Contains all client recording settings
	/// </summary>
	[SingleInstance]
	[AcsOnly]
	[XmlRoot("Recording")]
	public class RecordingClientSettings : ClientSettingsBase, IRecordingClientSettings
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingClientSettings"/> class.
        /// </summary>
        public RecordingClientSettings()
        {
            // These defaults apply until saved XML overrides them.
            this.CameraFrameRateLimit = 120;
            this.TotalFrameRateLimit = 600;
            // 10485760 bytes/s is 10 × 1024 × 1024, which is 10 MiB per second across the
            // workspace.
            this.TotalDataRateLimit = 10485760;
        }

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		public override int Version
		{
			get
			{
                // This is the current schema version. Stored settings with a lower version are
                // upgraded step by step by SettingUpgradeBase classes.
                return 2;
			}
		}

    	/// <summary>
        /// Gets or sets the maximum count of frames/sec/camera allowed
        /// </summary>
        [XmlElement("CameraFrameRateLimit")]
        public uint CameraFrameRateLimit { get; set; }

        /// <summary>
        /// Gets or sets the maximum count of bytes/sec/workspace allowed
        /// </summary>
        [XmlElement("TotalDataRateLimit")]
        public uint TotalDataRateLimit { get; set; }

        /// <summary>
        /// Gets or sets the maximum count of frames/sec/workspace allowed
        /// </summary>
        [XmlElement("TotalFrameRateLimit")]
        public uint TotalFrameRateLimit { get; set; }
    }
}
