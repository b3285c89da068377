using Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data;
using Newtonsoft.Json;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// Root of a Site Designer project file as read by SiteDesignerProjectParser (Newtonsoft, property names
    /// matched without regard to case).
    /// </summary>
    public class SiteDesignerData
    {
        /// <summary>
        /// Model version, "major.minor"; the parser checks the major part.
        /// </summary>
        [JsonProperty("modelVersion")]
        public string Version { get; set; }

        public SiteDesignerSettings Settings { get; set; }
    }
}
