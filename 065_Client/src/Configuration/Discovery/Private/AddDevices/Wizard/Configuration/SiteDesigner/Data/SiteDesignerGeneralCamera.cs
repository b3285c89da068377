namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// A camera of a Site Designer project: a device with recording settings.
    /// </summary>
    public class SiteDesignerGeneralCamera : SiteDesignerGeneralDevice
    {
        public SiteDesignerCameraRecording Recording { get; set; }
    }
}
