using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for the action that shows a view frame on a decoder.
    /// </summary>
    [DataContract]
    public class DecoderActionDto : ActionDto
    {
        [DataMember]
        public int DeviceId { get; set; }

        [DataMember]
        public int ViewFrameId { get; set; }

        /// <summary>Seconds after which the decoder goes back to what it showed before; 0 never.</summary>
        [DataMember]
        public uint ResumeTimeoutInSeconds { get; set; }

        public DecoderActionDto(int? id, int? version, int deviceId, int viewFrameId, uint resumeTimeoutInSeconds)
            : base(id, version, ActionType.Decoder)
        {
            DeviceId = deviceId;
            ViewFrameId = viewFrameId;
            ResumeTimeoutInSeconds = resumeTimeoutInSeconds;
        }
    }
}
