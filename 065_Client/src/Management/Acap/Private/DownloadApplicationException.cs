/*
 * Exception type for application download failures, carrying a message and optionally the
 * exception behind it.
 */
using System;

namespace Client.Management.Acap.Private
{
    internal class DownloadApplicationException : Exception
    {
        public DownloadApplicationException(string message): base(message)
        {
        }

        public DownloadApplicationException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
