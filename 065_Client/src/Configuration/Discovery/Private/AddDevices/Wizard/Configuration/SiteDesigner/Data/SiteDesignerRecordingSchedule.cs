/*
 * Data contract that pairs a site designer schedule identifier with a recording action, serialized
 * under the names scheduleId and action.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    [DataContract]
    public class SiteDesignerRecordingSchedule
    {
        [DataMember(Name = "scheduleId")]
        public string Id { get; set; }

        [DataMember(Name = "action")]
        public SiteDesignerRecordingAction Action { get; set; }
    }
}
