/*
 * Signals an invalid motion handle. It derives from the WCF CommunicationException, so any handler
 * that catches CommunicationException also catches it; the protected constructor supports
 * deserialization.
 */
namespace WindowsClientApi.Video.MotionDetection.LegacyVmd
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [Serializable]
    public class InvalidMotionHandleException : CommunicationException
    {
        public InvalidMotionHandleException()
        {
        }

        public InvalidMotionHandleException(string message)
            : base(message)
        {
        }

        public InvalidMotionHandleException(string message, Exception exception)
            : base(message, exception)
        {
        }

        protected InvalidMotionHandleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
