namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Image of a map, inline data or a link, with its size and geographic bounds.
    /// </summary>
    public class SiteDesignerMapImage
    {
        public string Image { get; set; }

        public string ImageLink { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public SiteDesignerImageBounds ImageBounds { get; set; }
    }
}
