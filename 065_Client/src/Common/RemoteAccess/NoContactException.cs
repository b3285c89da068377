/*
 * Plain exception type; its constructor forwards a message and optional inner exception to
 * Exception.
 */
using System;

namespace Client.Common.RemoteAccess
{
    public class NoContactException : Exception
    {
        public NoContactException(string message, Exception innerException = null) 
            : base(message, innerException)
        {
        }
    }
}
