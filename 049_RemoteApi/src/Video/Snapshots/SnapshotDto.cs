/*
 * Pairs a camera id with its raw snapshot bytes. The server id passed to the base comes from
 * cameraId, so a null cameraId throws a NullReferenceException before the body runs.
 */
using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Snapshots
{
    [DataContract]
    public class SnapshotDto : Dto
    {
        public SnapshotDto (IdDto cameraId, byte[] snapshot) : base (cameraId.ServerId)
        {
            this.CameraId = cameraId;  
            this.Snapshot = snapshot;  
        }

        [DataMember]
        public IdDto CameraId { get; private set; }

        [DataMember]
        public byte[] Snapshot { get; private set; }
    }
}
