namespace WindowsClientApi.Common.Decoder
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A decoder operation on the server failed.
    /// </summary>
    [Serializable]
    public class DecoderException : Exception
    {
        public DecoderException()
        {
        }

        public DecoderException(string message) : base(message)
        {
        }

        public DecoderException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected DecoderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
