using System.Collections.Generic;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Devices of a Site Designer project, grouped by kind.
    /// </summary>
    public class SiteDesignerItems
    {
        public IEnumerable<SiteDesignerGeneralCamera> Cameras { get; set; }

        public IEnumerable<SiteDesignerGeneralCamera> DoorStations { get; set; }

        public IEnumerable<SiteDesignerMainUnit> MainUnits { get; set; }

        public IEnumerable<SiteDesignerEncoder> Encoders { get; set; }

        public IEnumerable<SiteDesignerGeneralDevice> Speakers { get; set; }

        public IEnumerable<SiteDesignerGeneralDevice> Pacs { get; set; }

        public IEnumerable<SiteDesignerGeneralDevice> Radars { get; set; }

        public IEnumerable<SiteDesignerGeneralDevice> Decoders { get; set; }

        public IEnumerable<SiteDesignerGeneralDevice> EnvironmentalSensors { get; set; }
    }
}
