/*
 * Holds whether streaming is enabled for one camera, plus a version number, as a serializable data
 * contract whose values are set in the constructor and cannot be changed by outside callers.
 */
using System.Runtime.Serialization;

using WindowsClientApi.Common;



namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class FfmpegStreamingConfigurationDto : Dto
    {
        public FfmpegStreamingConfigurationDto(int cameraId, bool isEnabled, int version)
        {
            CameraId = cameraId;
            IsEnabled = isEnabled;
            Version = version;
        }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public int Version { get; private set; }

        [DataMember]
        public bool IsEnabled { get; private set; }
    }
}
