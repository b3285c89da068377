/*
 * Wraps the string token that identifies a video encoder instance, set once through the
 * constructor.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class VideoEncoderInstanceIdDto
    {
        public VideoEncoderInstanceIdDto (string token)
        {
            Token = token;
        }

        [DataMember]
        public string Token
        {
            get;
            private set;
        }
    }
}
