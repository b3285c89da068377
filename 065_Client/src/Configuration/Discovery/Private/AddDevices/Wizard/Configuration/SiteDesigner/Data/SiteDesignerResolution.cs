namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Resolution with both dimensions as strings, for example "1920" and "1080".
    /// </summary>
    public class SiteDesignerResolution
    {
        public string Horizontal { get; set; }

        public string Vertical { get; set; }
    }
}
