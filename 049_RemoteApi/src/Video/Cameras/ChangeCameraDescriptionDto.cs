using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    ///     Data transfer object for changing the description of a camera.
    /// </summary>
    [DataContract]
    public class ChangeCameraDescriptionDto : Dto
    {
        public ChangeCameraDescriptionDto(Guid serverId, int entityId, string newDescription)
            : base(serverId)
        {
            EntityId = entityId;
            NewDescription = newDescription;
        }

        [DataMember]
        public int EntityId { get; private set; }

        [DataMember]
        public string NewDescription { get; private set; }
    }
}
