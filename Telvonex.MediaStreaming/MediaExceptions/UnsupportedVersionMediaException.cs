using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class UnsupportedVersionMediaException : MediaException
    {
        public UnsupportedVersionMediaException()
        {
        }

        public UnsupportedVersionMediaException(string message)
            : base(message)
        {
        }

        public UnsupportedVersionMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public UnsupportedVersionMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected UnsupportedVersionMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
