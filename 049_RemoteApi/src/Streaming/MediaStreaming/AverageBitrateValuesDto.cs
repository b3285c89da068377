using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// A camera's average bitrate setting: the media profile it applies to and the storage space it
    /// may use; IsValid is false when the camera's values can't be used.
    /// </summary>
    [DataContract]
    public class AverageBitrateValuesDto
    {
        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public int MediaProfileId { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public bool IsValid { get; set; }

        /// <summary>
        /// The average bitrate the server calculated for the profile (kbit/s).
        /// </summary>
        [DataMember]
        public int CalculatedAverageBitrate { get; set; }

        /// <summary>
        /// Null when no limit is set.
        /// </summary>
        [DataMember]
        public int? MaxStorageSpace { get; set; }
    }
}
