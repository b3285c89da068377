/*
 * Root data contract for version 1 data; the project sits under the top-level "data" key.
 */
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.V1
{
    [DataContract]
    public class SiteDesignerDataV1
    {
        [DataMember(Name = "data")]
        public SiteDesignerDataProjectV1 Project { get; set; }
    }
}
