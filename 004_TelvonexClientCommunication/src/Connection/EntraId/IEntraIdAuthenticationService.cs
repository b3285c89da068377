namespace Telvonex.ClientCommunication.Connection.EntraId
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Signs the user in with Microsoft Entra ID, showing the sign-in prompt over the given window.
    /// </summary>
    public interface IEntraIdAuthenticationService
    {
        /// <exception cref="EntraIdSignInCancelledException">The user closed the prompt.</exception>
        /// <exception cref="EntraIdSignInFailedException">The sign-in failed.</exception>
        Task<EntraIdToken> SignInInteractiveAsync(EntraIdServerConfiguration configuration, IntPtr parentWindow, CancellationToken ct, bool currentUser);
    }
}
