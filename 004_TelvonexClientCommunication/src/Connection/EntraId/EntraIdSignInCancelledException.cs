namespace Telvonex.ClientCommunication.Connection.EntraId
{
    using System;

    /// <summary>
    /// The Entra ID sign-in was cancelled.
    /// </summary>
    public class EntraIdSignInCancelledException : Exception
    {
        public EntraIdSignInCancelledException(string message)
            : base(message)
        {
        }

        public EntraIdSignInCancelledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
