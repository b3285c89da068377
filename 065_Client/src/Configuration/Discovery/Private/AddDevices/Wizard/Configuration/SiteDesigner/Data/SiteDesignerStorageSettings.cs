namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Storage settings of a camera.
    /// </summary>
    public class SiteDesignerStorageSettings
    {
        public string KeepForDays { get; set; }
    }
}
