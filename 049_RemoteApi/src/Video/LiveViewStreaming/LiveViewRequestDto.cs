/*
 * Asks a given server for one camera's live view at a chosen QualityLevel, with two flags for
 * audio and overview. The server id goes to the Dto base, and the other values are fixed at
 * construction with no checks here.
 */
namespace WindowsClientApi.Video.LiveViewStreaming
{
    using WindowsClientApi.Common;
    using WindowsClientApi.Streaming.MediaStreaming;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class LiveViewRequestDto : Dto
    {
        public LiveViewRequestDto(Guid serverId, int cameraId, QualityLevel qualityLevel, bool useAudioIfAvailable, bool useOverview) : base(serverId)
        {
            CameraId = cameraId;
            QualityLevel = qualityLevel;
            UseAudioIfAvailable = useAudioIfAvailable;
            UseOverview = useOverview;
        }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public QualityLevel QualityLevel { get; private set; }

        [DataMember]
        public bool UseAudioIfAvailable { get; private set; }

        [DataMember]
        public bool UseOverview { get; private set; }
    }
}
