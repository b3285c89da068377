namespace WindowsClientApi
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The exception that is thrown when there is an invalid value in something that only should contain valid values.
    /// </summary>
    [Serializable]
    public class ApiContractException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApiContractException"/> class
        /// </summary>
        public ApiContractException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiContractException"/> class
        /// </summary>
        /// <param name="message">Message explaining the exception</param>
        public ApiContractException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiContractException"/> class
        /// </summary>
        /// <param name="message">Message explaining the exception</param>
        /// <param name="inner">Exception that was handled and is now causing this exception</param>
        public ApiContractException(string message, Exception inner)
            : base(message, inner) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiContractException"/> class
        /// </summary>
        /// <param name="info">Serialization info data for the exception</param>
        /// <param name="context">Serialization context data for the exception</param>
        protected ApiContractException(SerializationInfo info, StreamingContext context)
            : base(info, context) 
        {
        }
    }
}
