namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Recording settings of a camera. Values are strings in the file and are parsed by the caller.
    /// </summary>
    public class SiteDesignerCameraRecording
    {
        public SiteDesignerZipStrengthSettings ZipStreamSettings { get; set; }

        public SiteDesignerAudioSettings AudioSettings { get; set; }

        public SiteDesignerStorageSettings StorageSettings { get; set; }

        public SiteDesignerRecordingProfile Continuous { get; set; }

        public SiteDesignerRecordingProfile Motion { get; set; }
    }
}
