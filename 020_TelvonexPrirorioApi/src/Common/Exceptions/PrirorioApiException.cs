/*
 * Defines this API's own exception type, with the usual constructor set, including the one that
 * serialization uses.
 */
using System;
using System.Runtime.Serialization;

namespace Telvonex.PrirorioApi.Common.Exceptions
{
    [Serializable]
    public class PrirorioApiException : Exception
    {
        public PrirorioApiException() { }

        public PrirorioApiException(string message) : base(message) { }

        public PrirorioApiException(string message, Exception exception) : base(message, exception) { }

        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute relies on
        /// during deserialization.
        /// </summary>
        protected PrirorioApiException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
