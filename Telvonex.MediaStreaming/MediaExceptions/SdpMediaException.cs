using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class SdpMediaException : MediaException
    {
        public SdpMediaException()
        {
        }

        public SdpMediaException(string message)
            : base(message)
        {
        }

        public SdpMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public SdpMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected SdpMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
