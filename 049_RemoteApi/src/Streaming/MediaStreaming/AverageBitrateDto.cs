using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// The average bitrate setting of a camera's media profile.
    /// </summary>
    [DataContract]
    public class AverageBitrateDto
    {
        public AverageBitrateDto()
        {
        }

        public AverageBitrateDto(int mediaProfileId, int cameraId, bool isEnabled, int? maxStorageSpace)
        {
            MediaProfileId = mediaProfileId;
            CameraId = cameraId;
            IsEnabled = isEnabled;
            MaxStorageSpace = maxStorageSpace;
        }

        [DataMember]
        public int MediaProfileId { get; set; }

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        /// <summary>The storage the recordings may take, in GB.</summary>
        [DataMember]
        public int? MaxStorageSpace { get; set; }
    }
}
