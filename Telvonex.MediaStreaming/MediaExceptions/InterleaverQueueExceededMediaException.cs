using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class InterleaverQueueExceededMediaException : MediaException
    {
        public InterleaverQueueExceededMediaException()
        {
        }

        public InterleaverQueueExceededMediaException(string message)
            : base(message)
        {
        }

        public InterleaverQueueExceededMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public InterleaverQueueExceededMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected InterleaverQueueExceededMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
