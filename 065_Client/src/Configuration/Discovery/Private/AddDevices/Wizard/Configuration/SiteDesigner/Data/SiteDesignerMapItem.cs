namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// A device placed on a map.
    /// </summary>
    public class SiteDesignerMapItem
    {
        public string ItemId { get; set; }

        public string Color { get; set; }

        public SiteDesignerCoordinate Location { get; set; }
    }
}
