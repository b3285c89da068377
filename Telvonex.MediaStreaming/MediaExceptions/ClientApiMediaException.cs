using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class ClientApiMediaException : MediaException
    {
        public ClientApiMediaException()
        {
        }

        public ClientApiMediaException(string message)
            : base(message)
        {
        }

        public ClientApiMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ClientApiMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected ClientApiMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
