namespace Client.Application.Tasks
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Error information about a task failure.
    /// </summary>
    [Serializable]
    public class ClientErrorException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the ClientErrorException class.
        /// </summary>
        /// <remarks>
        /// Required for serialization.
        /// </remarks>
        public ClientErrorException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ClientErrorException class.
        /// </summary>
        /// <param name="message">A human-readable message.</param>
        public ClientErrorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ClientErrorException class.
        /// </summary>
        /// <param name="message">A human-readable message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ClientErrorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ClientErrorException class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected ClientErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
