using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    ///     Data transfer object for changing the name of a camera.
    /// </summary>
    [DataContract]
    public class ChangeCameraNameDto : Dto
    {
        public ChangeCameraNameDto(Guid serverId, int entityId, string newName)
            : base(serverId)
        {
            EntityId = entityId;
            NewName = newName;
        }
        
        [DataMember]
        public int EntityId { get; private set; }


        [DataMember]
        public string NewName { get; private set; }
    }
}
