using System;
using System.Runtime.Serialization;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Base of every error raised while streaming, recording or reading media.
    /// </summary>
    [Serializable]
    public class MediaException : Exception
    {
        public MediaException()
        {
        }

        public MediaException(string message)
            : base(message)
        {
        }

        public MediaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The message is formatted with the invariant culture.
        /// </summary>
        public MediaException(string format, params object[] args)
            : base(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args))
        {
        }

        public MediaException(string format, Exception innerException, params object[] args)
            : base(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args), innerException)
        {
        }

        public MediaException(Exception innerException, string message)
            : base(message, innerException)
        {
        }

        protected MediaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
