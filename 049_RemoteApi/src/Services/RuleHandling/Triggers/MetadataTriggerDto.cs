/*
 * Trigger data for a metadata trigger tied to an optional camera and device, with a hysteresis
 * time. The caller supplies the TriggerType, which goes to the base unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Specifies data for a metadata trigger
    /// </summary>
    [DataContract]
    public class MetadataTriggerDto : TriggerDto
    {
        public MetadataTriggerDto(int? id, int? version, TriggerType triggerType)
            : base(id, version, triggerType)
        {
        }

        public MetadataTriggerDto(Guid serverId, int? id, int? version, TriggerType triggerType)
            : base(serverId, id, version, triggerType)
        {
        }

        /// <summary>
        /// Sets nothing, so CameraId and DeviceId stay null and Hysteresis stays zero.
        /// </summary>
        private MetadataTriggerDto()
        {
        }

        [DataMember]
        public int? CameraId { get; set; }

        [DataMember]
        public int? DeviceId { get; set; }

        [DataMember]
        public TimeSpan Hysteresis { get; set; }
    }
}
