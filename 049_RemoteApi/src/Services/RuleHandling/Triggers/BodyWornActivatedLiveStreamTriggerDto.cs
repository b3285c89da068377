using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Trigger that fires when a body worn camera starts a live stream.
    /// </summary>
    [DataContract]
    public class BodyWornActivatedLiveStreamTriggerDto : TriggerDto
    {
        public BodyWornActivatedLiveStreamTriggerDto(int? id, int? version)
            : base(id, version, TriggerType.BodyWornActivatedLiveStream)
        {
        }
    }
}
