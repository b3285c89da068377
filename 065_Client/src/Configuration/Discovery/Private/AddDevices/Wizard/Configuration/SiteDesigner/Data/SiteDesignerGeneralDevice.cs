using System.Collections.Generic;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// One device of a Site Designer project with its network settings.
    /// </summary>
    public class SiteDesignerGeneralDevice
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ModelName { get; set; }

        public string Description { get; set; }

        public IEnumerable<SiteDesignerNetworkSetting> NetworkSettings { get; set; }
    }
}
