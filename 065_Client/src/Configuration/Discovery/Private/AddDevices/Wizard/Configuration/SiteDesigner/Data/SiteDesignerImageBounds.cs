namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Geographic bounds of a map image.
    /// </summary>
    public class SiteDesignerImageBounds
    {
        public SiteDesignerCoordinate TopLeft { get; set; }

        public SiteDesignerCoordinate BottomRight { get; set; }
    }
}
