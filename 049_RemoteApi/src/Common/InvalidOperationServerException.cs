#region INCLUDES

using System;
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Used by the server to signal that an operation was not possible.
    /// </summary>
    [Serializable]
    public class InvalidOperationServerException : Exception
    {
        /// <summary>
        /// Derives from Exception, not CommunicationException, so handlers for WCF communication
        /// failures do not catch it.
        /// </summary>
        public InvalidOperationServerException()
        { }

        public InvalidOperationServerException(string message)
            : base(message)
        { }

        public InvalidOperationServerException(string message, Exception exception)
            : base(message, exception)
        { }

        /// <summary>
        /// The serialization constructor lets a [Serializable] exception be rebuilt from
        /// SerializationInfo.
        /// </summary>
        protected InvalidOperationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
