namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Stream settings for one recording kind (continuous or motion). Values are strings.
    /// </summary>
    public class SiteDesignerRecordingProfile
    {
        public string Compression { get; set; }

        public string FrameRate { get; set; }

        public SiteDesignerResolution Resolution { get; set; }

        public string VideoEncoding { get; set; }

        public string ScheduleId { get; set; }

        public string EstimatedBandwidth { get; set; }

        public string EstimatedStorage { get; set; }

        public string AverageBitrateEnabled { get; set; }
    }
}
