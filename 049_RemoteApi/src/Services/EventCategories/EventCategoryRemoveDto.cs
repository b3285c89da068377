using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.EventCategories
{
    /// <summary>
    /// An event category to remove; the name is for the server's audit log.
    /// </summary>
    [DataContract]
    public class EventCategoryRemoveDto : IdDto
    {
        public EventCategoryRemoveDto(Guid serverId, int eventCategoryId, string name)
            : base(serverId, eventCategoryId)
        {
            Name = name;
        }

        [DataMember]
        public string Name { get; private set; }
    }
}
