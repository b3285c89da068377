using System;
using System.Runtime.Serialization;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.MediaExceptions
{
    [Serializable]
    public class FfmpegMediaException : MediaException
    {
        public FfmpegMediaException()
        {
        }

        public FfmpegMediaException(string message)
            : base(message)
        {
        }

        public FfmpegMediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public FfmpegMediaException(Exception innerException, string message)
            : base(innerException, message)
        {
        }

        protected FfmpegMediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
