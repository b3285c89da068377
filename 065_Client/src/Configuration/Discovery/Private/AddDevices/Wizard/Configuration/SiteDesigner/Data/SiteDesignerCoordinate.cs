namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Latitude and longitude of a point.
    /// </summary>
    public class SiteDesignerCoordinate
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
