/*
 * Data contract for one time interval, with its start and end kept as unparsed strings.
 */
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    [DataContract]
    public class SiteDesignerScheduleInterval
    {
        [DataMember(Name = "start")]
        public string Start { get; set; }

        [DataMember(Name = "end")]
        public string End { get; set; }
    }
}
