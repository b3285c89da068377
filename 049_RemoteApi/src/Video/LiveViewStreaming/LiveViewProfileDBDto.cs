/*
 * Stores one camera's live view profile as a database entity. The base holds id and version, and
 * CameraId and Profile are set only through the constructor.
 */
namespace WindowsClientApi.Video.LiveViewStreaming
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;

    [DataContract]
    public class LiveViewProfileDBDto : DBDto
    {
        /// <summary>
        /// Leaves CameraId at 0 and Profile null.
        /// </summary>
        public LiveViewProfileDBDto()
        {
        }

        public LiveViewProfileDBDto(int? id, int? version, int cameraId, LiveViewProfileDto profile) : base(id, version)
        {
            CameraId = cameraId;
            Profile = profile;
        }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public LiveViewProfileDto Profile { get; private set; }
    }
}
