/*
 * Exception type for Vapix API failures, with the standard set of constructors.
 */
namespace Telvonex.Net.Vapix
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    public class VapixApiException : Exception
    {
        public VapixApiException()
        {
        }

        public VapixApiException(string message)
            : base(message)
        {
        }

        public VapixApiException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Together with [Serializable], this constructor lets the exception be rebuilt on
        /// deserialization.
        /// </summary>
        protected VapixApiException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
