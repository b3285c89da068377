using System;

namespace Telvonex.Web
{
    /// <summary>
    /// The web service refused the account's credentials.
    /// </summary>
    public class InvalidCredentialsWebException : TelvonexWebException
    {
        public InvalidCredentialsWebException(string message) : base(message)
        {
        }

        public InvalidCredentialsWebException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
