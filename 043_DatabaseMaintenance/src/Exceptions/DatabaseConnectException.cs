/*
 * Exception carrying a message and an optional inner exception, which is null when the caller
 * omits it.
 */
using System;

namespace DatabaseMaintenance.Exceptions
{
    public class DatabaseConnectException : Exception
    {
        public DatabaseConnectException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
