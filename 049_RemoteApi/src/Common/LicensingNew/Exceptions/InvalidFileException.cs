namespace WindowsClientApi.Common.LicensingNew.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A licence file given to the server could not be read.
    /// </summary>
    [Serializable]
    public class InvalidFileException : Exception
    {
        public InvalidFileException()
        {
        }

        public InvalidFileException(string message) : base(message)
        {
        }

        public InvalidFileException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected InvalidFileException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
