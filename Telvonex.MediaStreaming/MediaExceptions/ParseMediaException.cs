using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class ParseMediaException : MediaException
    {
        public ParseMediaException()
        {
        }

        public ParseMediaException(string message)
            : base(message)
        {
        }

        public ParseMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ParseMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected ParseMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
