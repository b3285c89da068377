using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class ReadMediaException : MediaException
    {
        public ReadMediaException()
        {
        }

        public ReadMediaException(string message)
            : base(message)
        {
        }

        public ReadMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ReadMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected ReadMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
