using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class WriteMediaException : MediaException
    {
        public WriteMediaException()
        {
        }

        public WriteMediaException(string message)
            : base(message)
        {
        }

        public WriteMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public WriteMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected WriteMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
