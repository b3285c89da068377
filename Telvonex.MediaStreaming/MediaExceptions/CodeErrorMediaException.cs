using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class CodeErrorMediaException : MediaException
    {
        public CodeErrorMediaException()
        {
        }

        public CodeErrorMediaException(string message)
            : base(message)
        {
        }

        public CodeErrorMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public CodeErrorMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected CodeErrorMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
