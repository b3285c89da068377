using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class ContactMediaException : MediaException
    {
        public ContactMediaException()
        {
        }

        public ContactMediaException(string message)
            : base(message)
        {
        }

        public ContactMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ContactMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected ContactMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
