using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class RtspMediaException : MediaException
    {
        public RtspMediaException()
        {
        }

        public RtspMediaException(string message)
            : base(message)
        {
        }

        public RtspMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public RtspMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected RtspMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
