using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class AuthenticationMediaException : MediaException
    {
        public AuthenticationMediaException()
        {
        }

        public AuthenticationMediaException(string message)
            : base(message)
        {
        }

        public AuthenticationMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public AuthenticationMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected AuthenticationMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
