namespace WindowsClientApi.Services.ClientInstaller
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Downloading the client installer from the server failed.
    /// </summary>
    [Serializable]
    public class ClientDownloadException : Exception
    {
        public ClientDownloadException()
        {
        }

        public ClientDownloadException(string message) : base(message)
        {
        }

        public ClientDownloadException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected ClientDownloadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
