/*
 * Exception for application files whose content cannot be parsed, with the standard constructors
 * including the serialization one; the package configuration parser throws it when a required
 * field is missing.
 */
using System;
using System.Runtime.Serialization;

namespace Client.Management.Acap.Private
{
    [Serializable]
    class ApplicationFileParseException : Exception
    {
        public ApplicationFileParseException()
        {
        }

        public ApplicationFileParseException(string message)
            : base(message)
        {
        }

        public ApplicationFileParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ApplicationFileParseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
