/*
 * Version 1 schedule entry holding an id, a name and weekly time data; the JSON key timeData fills
 * OldSiteDesignerScheduleData.
 */
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.V1
{
    [DataContract]
    public class SiteDesignerScheduleV1
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "timeData")]
        public SiteDesignerScheduleDataV1 OldSiteDesignerScheduleData { get; set; }
    }
}
