/*
 * Describes a recorded audio track by its encoding, which is fixed by the constructor; the
 * parameter name differs from the Encoding property it fills.
 */
namespace WindowsClientApi.Video.Recording
{
   using System.Runtime.Serialization;

    using WindowsClientApi.Common;
    using WindowsClientApi.Streaming.MediaStreaming;

    [DataContract]
    public class AudioTrackDto : Dto
    {
        public AudioTrackDto(AudioEncodingDto audioEncodingDto)
        {
            this.Encoding = audioEncodingDto;
        }

        [DataMember]
        public AudioEncodingDto Encoding { get; private set; }
    }
}
