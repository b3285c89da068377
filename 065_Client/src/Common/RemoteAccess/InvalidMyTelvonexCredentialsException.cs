/*
 * Plain exception type whose constructor only forwards a message and an optional inner exception
 * to Exception.
 */
using System;

namespace Client.Common.RemoteAccess
{
    public class InvalidMyTelvonexCredentialsException : Exception
    {
        public InvalidMyTelvonexCredentialsException(string message, Exception innerException = null) 
            : base(message, innerException)
        {
        }
    }
}
