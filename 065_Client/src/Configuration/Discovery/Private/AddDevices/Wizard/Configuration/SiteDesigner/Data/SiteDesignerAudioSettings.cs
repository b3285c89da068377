namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Audio settings of a camera, "true"/"false" as strings.
    /// </summary>
    public class SiteDesignerAudioSettings
    {
        public string LiveViewAudioEnabled { get; set; }

        public string RecordingAudioEnabled { get; set; }
    }
}
