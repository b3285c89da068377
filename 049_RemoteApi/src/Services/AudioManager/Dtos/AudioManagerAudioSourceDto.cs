using System.Runtime.Serialization;

namespace WindowsClientApi.Services.AudioManager.Dtos
{
    /// <summary>
    /// One audio source (microphone input) of an Audio Manager target.
    /// </summary>
    [DataContract]
    public class AudioManagerAudioSourceDto
    {
        public AudioManagerAudioSourceDto(int audioSourceId)
        {
            AudioSourceId = audioSourceId;
        }

        [DataMember]
        public int AudioSourceId { get; private set; }
    }
}
