using System.Collections.Generic;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Project-wide part of a Site Designer file: name, schedules, maps and the device items.
    /// </summary>
    public class SiteDesignerSettings
    {
        public string ProjectName { get; set; }

        public IEnumerable<SiteDesignerSchedule> Schedules { get; set; }

        public IEnumerable<SiteDesignerMap> Maps { get; set; }

        public SiteDesignerItems Items { get; set; }
    }
}
