using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class NetworkMediaException : MediaException
    {
        public NetworkMediaException()
        {
        }

        public NetworkMediaException(string message)
            : base(message)
        {
        }

        public NetworkMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public NetworkMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected NetworkMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
