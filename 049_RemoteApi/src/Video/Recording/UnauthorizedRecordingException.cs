/*
 * Exception type named for refused recording access, with the usual four constructors. The
 * protected one restores the message and inner exception when a serialized instance is read back,
 * and the others pass through to Exception.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;

    [Serializable]
    [Obfuscation(Exclude = true)]
    public class UnauthorizedRecordingException : Exception
    {
        public UnauthorizedRecordingException()
        {
        }

        public UnauthorizedRecordingException(string message) : base(message)
        {
        }

        public UnauthorizedRecordingException(string message, Exception exception) : base(message, exception)
        {
        }

        protected UnauthorizedRecordingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
