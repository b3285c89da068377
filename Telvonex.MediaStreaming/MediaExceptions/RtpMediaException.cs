using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class RtpMediaException : MediaException
    {
        public RtpMediaException()
        {
        }

        public RtpMediaException(string message)
            : base(message)
        {
        }

        public RtpMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public RtpMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected RtpMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
