namespace WindowsClientApi.Services.Views
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A view operation on the server failed.
    /// </summary>
    [Serializable]
    public class ViewException : Exception
    {
        public ViewException()
        {
        }

        public ViewException(string message) : base(message)
        {
        }

        public ViewException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected ViewException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
