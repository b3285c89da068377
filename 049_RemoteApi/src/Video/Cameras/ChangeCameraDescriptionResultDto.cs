using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    ///     Result dto for changing the description of a camera.
    /// </summary>
    [DataContract]
    public class ChangeCameraDescriptionResultDto : Dto
    {
        public ChangeCameraDescriptionResultDto(int entityId, string description)
        {
            EntityId = entityId;
            Description = description;
        }

        [DataMember]
        public int EntityId { get; private set; }

        [DataMember]
        public string Description { get; private set; }
    }
}
