using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class EndOfMediaException : MediaException
    {
        public EndOfMediaException()
        {
        }

        public EndOfMediaException(string message)
            : base(message)
        {
        }

        public EndOfMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public EndOfMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected EndOfMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
