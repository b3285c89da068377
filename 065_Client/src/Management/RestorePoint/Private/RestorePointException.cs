/*
 * Exception type for restore point failures, carrying a message and an optional inner exception.
 */
using System;

namespace Client.Management.RestorePoint.Private
{
    internal class RestorePointException : Exception
    {
        public RestorePointException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
