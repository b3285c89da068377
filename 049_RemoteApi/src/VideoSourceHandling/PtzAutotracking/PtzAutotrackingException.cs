namespace WindowsClientApi.VideoSourceHandling.PtzAutotracking
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A PTZ autotracking operation failed.
    /// </summary>
    [Serializable]
    public class PtzAutotrackingException : Exception
    {
        public PtzAutotrackingException()
        {
        }

        public PtzAutotrackingException(string message) : base(message)
        {
        }

        public PtzAutotrackingException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected PtzAutotrackingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
