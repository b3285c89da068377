using System.Collections.Generic;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// A map of a Site Designer project; only floor plans are imported.
    /// </summary>
    public class SiteDesignerMap
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public IEnumerable<SiteDesignerMapImage> Images { get; set; }

        public IEnumerable<SiteDesignerMapItem> MapItems { get; set; }
    }
}
