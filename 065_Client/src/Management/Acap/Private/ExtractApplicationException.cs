/*
 * Exception type for application extraction failures, carrying a message and optionally the
 * exception behind it.
 */
using System;

namespace Client.Management.Acap.Private
{
    internal class ExtractApplicationException : Exception
    {
        public ExtractApplicationException(string message): base(message)
        {
        }

        public ExtractApplicationException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
