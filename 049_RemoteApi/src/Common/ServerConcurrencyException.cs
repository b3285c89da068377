/*
 * Exception derived from the WCF CommunicationException, so a handler that catches
 * CommunicationException also catches this one. It adds no members and only forwards the message,
 * inner exception and serialization data to the base constructors.
 */
#region INCLUDES

using System;
using System.Runtime.Serialization;
using System.ServiceModel;

#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Used by the server to signal that there occurred a concurrency conflict
    /// </summary>
    [Serializable]
    public class ServerConcurrencyException : CommunicationException
    {
        public ServerConcurrencyException()
        {}

        public ServerConcurrencyException(string message)
            : base(message)
        {}

        public ServerConcurrencyException(string message, Exception exception)
            : base(message, exception)
        {}

        /// <summary>
        /// Serialization constructor, used when a serialized instance is rebuilt; because it is
        /// protected, subclasses can chain to it.
        /// </summary>
        protected ServerConcurrencyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
