using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class HttpMediaException : MediaException
    {
        public HttpMediaException()
        {
        }

        public HttpMediaException(string message)
            : base(message)
        {
        }

        public HttpMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public HttpMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected HttpMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
