/*
 * An exception type with the usual message and inner-exception constructors; the protected one,
 * together with [Serializable], lets the runtime rebuild it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [Serializable]
    public class DeviceCommunicationException : Exception
    {
        public DeviceCommunicationException()
        {}

        public DeviceCommunicationException(string message)
            : base(message)
        {}

        public DeviceCommunicationException(string message, Exception exception)
            : base(message, exception) { }

        protected DeviceCommunicationException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        { }
    }
}
