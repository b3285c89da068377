/*
 * Trigger data for a rule that fires on a device event. It names the event through topic and
 * subscription filters or a TopicDescription, and can hold content filters on the event's items,
 * the camera or device it comes from, a hysteresis time and a stateful flag. Both public
 * constructors fix the trigger type to DeviceEvent and start Filter as an empty list. The second
 * also ties the trigger to a server id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Services.RuleHandling.Events;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Specifies data for a device event trigger
    /// </summary>
    [DataContract]
    public class DeviceEventTriggerDto : TriggerDto
    {
        public DeviceEventTriggerDto(int? id, int? version)
            : base(id, version, TriggerType.DeviceEvent)
        {
            Filter = new List<ContentFilterDto>();
        }

        public DeviceEventTriggerDto(Guid serverId, int? id, int? version)
            : base(serverId, id, version, TriggerType.DeviceEvent)
        {
            Filter = new List<ContentFilterDto>();
        }

        /// <summary>
        /// Sets nothing, so Filter stays null here unless assigned.
        /// </summary>
        private DeviceEventTriggerDto()
        {
        }
         
        [DataMember]
        public string NiceName { get; set; }

        [DataMember]
        public string TopicFilter { get; set; }

        [DataMember]
        public string SubscriptionFilter { get; set; }

        [DataMember]
        public IList<ContentFilterDto> Filter { get; set; }

        /// <summary>
        /// Nullable, so null stands for no camera given; DeviceId below works the same way.
        /// </summary>
        [DataMember]
        public int? CameraId { get; set; }

        [DataMember]
        public int? DeviceId { get; set; }

        /// <summary>
        /// Defaults to TimeSpan.Zero when not set.
        /// </summary>
        [DataMember]
        public TimeSpan Hysteresis { get; set; }

        [DataMember]
        public bool IsStateful { get; set; }

        /// <summary>The topic of the device event the trigger waits for, as the newer client picks it.</summary>
        [DataMember]
        public TopicDescriptionDto TopicDescription { get; set; }
    }
}
