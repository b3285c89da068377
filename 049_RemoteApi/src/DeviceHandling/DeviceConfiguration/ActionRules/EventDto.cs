/*
 * Names an event by a topic filter and a message filter, both opaque strings, for use as an action
 * rule's start event or condition.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules
{
    [DataContract]
    public class EventDto
    {
        public EventDto(string topicFilter, string messageFilter)
        {
            TopicFilter = topicFilter;
            MessageFilter = messageFilter;
        }

        [DataMember]
        public string TopicFilter { get; private set; }

        [DataMember]
        public string MessageFilter { get; private set; }
    }
}
