namespace Telvonex.Net.Upnp
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    ///     General (UPnP) routing specific <see cref="Exception" />.
    /// </summary>
    [Serializable]
    public class RouterException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RouterException" /> class.
        /// </summary>
        public RouterException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RouterException" /> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public RouterException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RouterException" /> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="exception">The exception that is the cause of the current exception.</param>
        public RouterException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RouterException" /> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected RouterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
