namespace WindowsClientApi.VideoSourceHandling.LiveViewStreaming
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Activating a remote live stream failed.
    /// </summary>
    [Serializable]
    public class RemoteActivationException : Exception
    {
        public RemoteActivationException()
        {
        }

        public RemoteActivationException(string message) : base(message)
        {
        }

        public RemoteActivationException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected RemoteActivationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
