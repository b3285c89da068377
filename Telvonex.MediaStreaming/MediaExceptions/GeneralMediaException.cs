using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class GeneralMediaException : MediaException
    {
        public GeneralMediaException()
        {
        }

        public GeneralMediaException(string message)
            : base(message)
        {
        }

        public GeneralMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public GeneralMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected GeneralMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
