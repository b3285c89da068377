using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class EbmlSerializationMediaException : MediaException
    {
        public EbmlSerializationMediaException()
        {
        }

        public EbmlSerializationMediaException(string message)
            : base(message)
        {
        }

        public EbmlSerializationMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public EbmlSerializationMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected EbmlSerializationMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
