using System;
using CA.Core.Security.Cryptography;
using Telvonex.ClientCommunication.Servers;
using Client.Common.SecureRemoteAccessV2.Private;

namespace Client.Common.SecureRemoteAccessV2.SignIn
{
    /// <summary>
    /// The cached MyTelvonex sign-in: the security identifier and the organization chosen at sign-in.
    /// </summary>
    public interface IMyTelvonexSignInService
    {
        /// <summary>
        /// Raised when the cached sign-in ends without the user signing out (for example, it expired).
        /// </summary>
        event EventHandler AutomaticallySignedOutOfMyTelvonex;

        bool IsSignedIn { get; }

        EncryptedString SecurityIdentifier { get; }

        OrganizationId SelectedOrganizationId { get; }

        string SelectedOrganizationName { get; }

        bool TryCacheSignIn(EncryptedString securityIdentifier, Organization organization);

        bool TryForgetSignIn();
    }
}
