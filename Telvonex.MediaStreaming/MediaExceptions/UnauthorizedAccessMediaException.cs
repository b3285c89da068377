using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class UnauthorizedAccessMediaException : MediaException
    {
        public UnauthorizedAccessMediaException()
        {
        }

        public UnauthorizedAccessMediaException(string message)
            : base(message)
        {
        }

        public UnauthorizedAccessMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public UnauthorizedAccessMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected UnauthorizedAccessMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
