/*
 * Exception type named for PTZ, with the usual four constructors. The protected one restores the
 * message and inner exception when a serialized instance is read back.
 */
namespace WindowsClientApi.VideoSourceHandling.Ptz
{
    using WindowsClientApi.Common;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class PtzException : Exception
    {
        public PtzException()
        {
        }

        public PtzException(string message) : base(message)
        {
        }

        public PtzException(string message, Exception exception) : base(message, exception)
        {
        }

        protected PtzException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
