using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Trigger that fires when a camera's live view is opened.
    /// </summary>
    [DataContract]
    public class LiveViewTriggerDto : TriggerDto
    {
        [DataMember]
        public int? CameraId { get; set; }

        public LiveViewTriggerDto(int? id, int? version)
            : base(id, version, TriggerType.LiveView)
        {
        }
    }
}
