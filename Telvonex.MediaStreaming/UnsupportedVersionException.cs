using System;
using System.Runtime.Serialization;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A stored format version that this code can't read.
    /// </summary>
    [Serializable]
    public class UnsupportedVersionException : MediaException
    {
        public UnsupportedVersionException(string message)
            : base(message)
        {
        }

        protected UnsupportedVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
