using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class ByteSerializationMediaException : MediaException
    {
        public ByteSerializationMediaException()
        {
        }

        public ByteSerializationMediaException(string message)
            : base(message)
        {
        }

        public ByteSerializationMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ByteSerializationMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected ByteSerializationMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
