/*
 * Exception for camera motion errors with the usual four constructors, the protected one
 * rebuilding the exception from SerializationInfo as the Serializable attribute needs.
 */
namespace WindowsClientApi.VideoSourceHandling.MotionDetection.LegacyVmd
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class CameraMotionException : Exception
    {
        public CameraMotionException()
        {
        }

        public CameraMotionException(string message)
            : base(message)
        {
        }

        public CameraMotionException(string message, Exception exception)
            : base(message, exception)
        {
        }

        protected CameraMotionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
