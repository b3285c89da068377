using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class TimeMediaException : MediaException
    {
        public TimeMediaException()
        {
        }

        public TimeMediaException(string message)
            : base(message)
        {
        }

        public TimeMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public TimeMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected TimeMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
