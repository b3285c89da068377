namespace WindowsClientApi.VideoSourceHandling.Ptz
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A PTZ command was refused because another user holds higher PTZ priority.
    /// </summary>
    [Serializable]
    public class PtzPriorityException : Exception
    {
        public PtzPriorityException()
        {
        }

        public PtzPriorityException(string message) : base(message)
        {
        }

        public PtzPriorityException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected PtzPriorityException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
