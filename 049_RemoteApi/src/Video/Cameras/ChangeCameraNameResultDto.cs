using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    ///     Result dto for changing the name of a camera.
    /// </summary>
    [DataContract]
    public class ChangeCameraNameResultDto : Dto
    {       
        public ChangeCameraNameResultDto(int entityId, string name)
        {
            EntityId = entityId;
            Name = name;
        }

        [DataMember]
        public int EntityId { get; private set; }


        [DataMember]
        public string Name { get; private set; }
    }
}
