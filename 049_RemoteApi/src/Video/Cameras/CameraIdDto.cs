using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    /// Identifies a camera by the server it is on and its id there. Equal when both match.
    /// </summary>
    [DataContract]
    public class CameraIdDto : IEquatable<CameraIdDto>
    {
        public CameraIdDto(Guid serverId, int cameraId)
        {
            ServerId = serverId;
            CameraId = cameraId;
        }

        [DataMember]
        public Guid ServerId { get; private set; }

        [DataMember]
        public int CameraId { get; private set; }

        /// <summary>
        /// The camera as the IdDto the facades that take any entity expect.
        /// </summary>
        public Common.IdDto AsIdDto()
        {
            return new Common.IdDto(ServerId, CameraId);
        }

        public bool Equals(CameraIdDto other)
        {
            return other != null && ServerId == other.ServerId && CameraId == other.CameraId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CameraIdDto);
        }

        public override int GetHashCode()
        {
            return ServerId.GetHashCode() ^ CameraId;
        }
    }
}
