using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// A camera's live view settings kept on the server: whether PTZ autotracking zones and
    /// objects are drawn, and the live view buffer length.
    /// </summary>
    [DataContract]
    public class LiveViewSettingsDto
    {
        public LiveViewSettingsDto(int cameraId, int version, bool showAutotrackingZones, bool showAutotrackingObjects, int bufferDuration)
        {
            CameraId = cameraId;
            Version = version;
            ShowAutotrackingZones = showAutotrackingZones;
            ShowAutotrackingObjects = showAutotrackingObjects;
            BufferDuration = bufferDuration;
        }

        [DataMember] public int CameraId { get; private set; }
        [DataMember] public int Version { get; private set; }
        [DataMember] public bool ShowAutotrackingZones { get; private set; }
        [DataMember] public bool ShowAutotrackingObjects { get; private set; }
        [DataMember] public int BufferDuration { get; private set; }
    }
}
