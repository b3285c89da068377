using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class MissingDataMediaException : MediaException
    {
        public MissingDataMediaException()
        {
        }

        public MissingDataMediaException(string message)
            : base(message)
        {
        }

        public MissingDataMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public MissingDataMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected MissingDataMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
