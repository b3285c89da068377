/*
 * Declares a serializable exception type with the usual four constructors, so internal failures
 * can be thrown and caught by their own type.
 */
namespace Telvonex.CameraStationApi.WebServiceFacades.Common
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class InternalException : Exception
    {
        public InternalException()
        {
        }

        public InternalException(string message)
            : base(message)
        {
        }

        public InternalException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor the runtime uses when [Serializable] exception data is read
        /// back.
        /// </summary>
        protected InternalException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
