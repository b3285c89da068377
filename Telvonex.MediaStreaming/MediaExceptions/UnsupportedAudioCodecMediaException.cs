using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class UnsupportedAudioCodecMediaException : MediaException
    {
        public UnsupportedAudioCodecMediaException()
        {
        }

        public UnsupportedAudioCodecMediaException(string message)
            : base(message)
        {
        }

        public UnsupportedAudioCodecMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public UnsupportedAudioCodecMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected UnsupportedAudioCodecMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
