/*
 * Pairs an encoder token with a name; both are set once in the constructor.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    public class VideoEncoderDto
    {
        public VideoEncoderDto(string token, string name)
        {
            Token = token;
            Name = name;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Token { get; private set; }
    }
}
