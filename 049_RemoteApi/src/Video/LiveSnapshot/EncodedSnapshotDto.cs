/*
 * Packages one encoded live snapshot frame for a camera together with the raw media type bytes
 * that go with it; the constructor sets all three values and private setters keep them fixed.
 */
namespace WindowsClientApi.Video.LiveSnapshot
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// <see cref="MediaFrameDto"/>.Data is encoded (AAC, etc)
    /// </summary>
    [DataContract]
    public class EncodedSnapshotDto : Dto
    {
        public EncodedSnapshotDto(int cameraId, MediaFrameDto mediaFrame, byte[] mediaType)
        {
            this.CameraId = cameraId;
            this.MediaFrame = mediaFrame;
            this.MediaType = mediaType;
        }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public byte[] MediaType { get; private set; }

        [DataMember]
        public MediaFrameDto MediaFrame { get; private set; }
    }
}
