using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class AsfWriteMediaException : MediaException
    {
        public AsfWriteMediaException()
        {
        }

        public AsfWriteMediaException(string message)
            : base(message)
        {
        }

        public AsfWriteMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public AsfWriteMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected AsfWriteMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
