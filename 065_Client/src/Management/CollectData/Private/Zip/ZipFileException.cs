using System;

namespace Client.Management.CollectData.Private.Zip
{
    /// <summary>
    /// Exception thrown by Zip File Service
    /// </summary>
    internal class ZipFileException : Exception
    {
        public ZipFileException(string message) : base(message)
        {
        }
        /// <summary>
        /// The I/O or access exception is kept as the inner exception, so the logged warning shows
        /// the cause.
        /// </summary>
        public ZipFileException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
