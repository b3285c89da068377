using System;

namespace Telvonex.Web.Account
{
    /// <summary>
    /// The account portal answered, but refused or failed the account request.
    /// </summary>
    public class UserAccountWebException : TelvonexWebException
    {
        public UserAccountWebException(string message) : base(message)
        {
        }

        public UserAccountWebException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
