namespace Telvonex.ClientCommunication.Connection.EntraId
{
    using System;

    /// <summary>
    /// The Entra ID sign-in failed.
    /// </summary>
    public class EntraIdSignInFailedException : Exception
    {
        public EntraIdSignInFailedException(string message)
            : base(message)
        {
        }

        public EntraIdSignInFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
