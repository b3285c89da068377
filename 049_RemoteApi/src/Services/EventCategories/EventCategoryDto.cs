using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.EventCategories
{
    /// <summary>
    /// An event category of a server.
    /// </summary>
    [DataContract]
    public class EventCategoryDto : IdDto
    {
        public EventCategoryDto(int eventCategoryId, string filterKey, string name, string color, TimeSpan? keepTime, EventCategoryUserPrivilegesDto userPrivileges, int numberOfEvents)
            : base(eventCategoryId)
        {
            FilterKey = filterKey;
            Name = name;
            Color = color;
            KeepTime = keepTime;
            UserPrivileges = userPrivileges;
            NumberOfEvents = numberOfEvents;
        }

        public int EventCategoryId => Id;

        /// <summary>
        /// The key the timeline filters the category by.
        /// </summary>
        [DataMember]
        public string FilterKey { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// The colour as text, null for none.
        /// </summary>
        [DataMember]
        public string Color { get; private set; }

        /// <summary>
        /// How long events of the category are kept, null for as long as the recording.
        /// </summary>
        [DataMember]
        public TimeSpan? KeepTime { get; private set; }

        /// <summary>
        /// What the signed-in user may do with the category; null when unknown.
        /// </summary>
        [DataMember]
        public EventCategoryUserPrivilegesDto UserPrivileges { get; private set; }

        [DataMember]
        public int NumberOfEvents { get; private set; }
    }
}
