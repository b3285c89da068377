/*
 * Exception type for failures while fetching access control data. It provides the standard
 * constructors, and each one only passes its arguments to the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Client.Configuration.Rules.RuleHandling.Communication
{
    /// <summary>
    /// Together with the protected serialization constructor, this lets the exception be serialized
    /// through SerializationInfo.
    /// </summary>
    [Serializable]
    public class AccessControlFetchException : Exception
    {
        /// <inheritdoc />
        public AccessControlFetchException() { }

        /// <inheritdoc />
        public AccessControlFetchException(string message) : base(message) { }

        /// <inheritdoc />
        public AccessControlFetchException(string message, Exception innerException) : base(message, innerException) { }

        /// <inheritdoc />
        protected AccessControlFetchException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
