using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class UnsupportedVideoCodecMediaException : MediaException
    {
        public UnsupportedVideoCodecMediaException()
        {
        }

        public UnsupportedVideoCodecMediaException(string message)
            : base(message)
        {
        }

        public UnsupportedVideoCodecMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public UnsupportedVideoCodecMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected UnsupportedVideoCodecMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
