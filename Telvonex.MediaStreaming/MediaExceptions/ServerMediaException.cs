using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class ServerMediaException : MediaException
    {
        public ServerMediaException()
        {
        }

        public ServerMediaException(string message)
            : base(message)
        {
        }

        public ServerMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ServerMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected ServerMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
