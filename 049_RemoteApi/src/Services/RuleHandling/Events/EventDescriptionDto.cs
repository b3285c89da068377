using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.DeviceReporting;

namespace WindowsClientApi.Services.RuleHandling.Events
{
    /// <summary>
    /// Represents properties of an event
    /// </summary>
    [DataContract]
    public class EventDescriptionDto : Dto
    {
        /// <summary>
        /// Creates a new instance of the <see cref="EventDescriptionDto"/> type
        /// </summary>
        public EventDescriptionDto()
		{
		}

        /// <summary>
        /// Friendly name of the event.
        /// </summary>
        [DataMember]
        public string NiceName { get; set; }

        /// <summary>
        /// Nice name of parent event
        /// </summary>
        [DataMember]
        public string ParentNiceName { get; set; }

        /// <summary>
        /// Gets topic filter
        /// </summary>
        [DataMember]
        public string TopicFilter { get; set; }

        /// <summary>
        /// Gets subscription filter
        /// </summary>
        [DataMember]
        public string SubscriptionFilter { get; set; }

        /// <summary>
        /// True if the event has a state, false otherwise.
        /// </summary>
        [DataMember]
        public bool IsStateful { get; set; }

        /// <summary>
        /// Gets source data
        /// </summary>
		[DataMember]
	    public IList<SimpleItemDto> Source { get; set; }

        /// <summary>
        /// Gets key data
        /// </summary>
		[DataMember]
	    public IList<SimpleItemDto> Key { get; set; }

        /// <summary>
        /// Gets data data
        /// </summary>
		[DataMember]
	    public IList<SimpleItemDto> Data { get; set; }

        /// <summary>The event's topic as the newer client shows and subscribes it (stateful or not, name, namespaces).</summary>
        [DataMember]
        public TopicDescriptionDto TopicDescription { get; set; }
	}
}
