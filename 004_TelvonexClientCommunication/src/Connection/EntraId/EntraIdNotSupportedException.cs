namespace Telvonex.ClientCommunication.Connection.EntraId
{
    using System;

    /// <summary>
    /// The server does not support signing in with Entra ID.
    /// </summary>
    public class EntraIdNotSupportedException : Exception
    {
        public EntraIdNotSupportedException(string message)
            : base(message)
        {
        }

        public EntraIdNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
