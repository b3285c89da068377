/*
 * Data contract for one recording-schedule entry: a schedule id, read from the "scheduleId" key,
 * paired with a recording action.
 */
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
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
