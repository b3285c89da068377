namespace WindowsClientApi.Common.UserSearch
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Signing in to Entra for a user search failed.
    /// </summary>
    [Serializable]
    public class EntraAuthenticationException : Exception
    {
        public EntraAuthenticationException()
        {
        }

        public EntraAuthenticationException(string message) : base(message)
        {
        }

        public EntraAuthenticationException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected EntraAuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
