using System.Runtime.Serialization;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// Named schedule of a site design project. The "timeData" member holds the intervals for each weekday.
    /// </summary>
    [DataContract]
    public class SiteDesignerSchedule
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "timeData")]
        public SiteDesignerScheduleData SiteDesignerScheduleData { get; set; }
    }
}
