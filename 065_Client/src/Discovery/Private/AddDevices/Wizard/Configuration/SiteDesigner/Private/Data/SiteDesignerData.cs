/*
 * Root contract for a Site Designer payload; its data object holds the whole project.
 */
using System.Runtime.Serialization;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private.Data
{
    [DataContract]
    public class SiteDesignerData
    {
        [DataMember(Name = "data")]
        public SiteDesignerDataProject Project { get; set; }        
    }
}
