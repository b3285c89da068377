using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.EventCategories
{
    /// <summary>
    /// The new name, colour and keep time of an event category.
    /// </summary>
    [DataContract]
    public class EventCategoryUpdateDto : IdDto
    {
        public EventCategoryUpdateDto(Guid serverId, int eventCategoryId, string name, string color, TimeSpan? keepTime)
            : base(serverId, eventCategoryId)
        {
            Name = name;
            Color = color;
            KeepTime = keepTime;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Color { get; private set; }

        [DataMember]
        public TimeSpan? KeepTime { get; private set; }
    }
}
