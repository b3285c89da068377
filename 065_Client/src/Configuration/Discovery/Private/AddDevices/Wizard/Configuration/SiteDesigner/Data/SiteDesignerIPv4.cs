using System.Collections.Generic;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// IPv4 settings; only the first address is read.
    /// </summary>
    public class SiteDesignerIPv4
    {
        public IEnumerable<string> Addresses { get; set; }

        public string SubnetMask { get; set; }

        public string DefaultRouter { get; set; }
    }
}
