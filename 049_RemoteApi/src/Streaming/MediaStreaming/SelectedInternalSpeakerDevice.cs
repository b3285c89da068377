using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// The internal speaker device and output a camera's audio goes to; a selection counts only
    /// with both ids set.
    /// </summary>
    [DataContract]
    public class SelectedInternalSpeakerDevice
    {
        public SelectedInternalSpeakerDevice(string speakerInternalDeviceId, string selectedSpeakerInternalOutputId)
        {
            SpeakerInternalDeviceId = speakerInternalDeviceId;
            SelectedSpeakerInternalOutputId = selectedSpeakerInternalOutputId;
        }

        [DataMember] public string SpeakerInternalDeviceId { get; private set; }
        [DataMember] public string SelectedSpeakerInternalOutputId { get; private set; }
    }
}
