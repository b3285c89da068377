namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
    using System;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using CA.Core.Security.Cryptography;
    using CA.Core.Text;
    using Client.Common.SecureRemoteAccessV2.Private;
    using Client.Properties;
    using Newtonsoft.Json;
    using Telvonex.UI.Mvvm;
    using static Client.Common.SecureRemoteAccessV2.Private.EncryptedStringHelper;

    /// <summary>
    /// What callers use of <see cref="SolmeBexSignInService"/>.
    /// </summary>
    public interface ISolmeBexSignInService
    {
        bool IsSignedIn { get; }

        EncryptedString SecurityIdentifier { get; }

        string SelectedOrganizationName { get; }

        string SelectedOrganizationId { get; }

        bool PromptSignInDialog(IViewModelBase owner);

        bool PromptSignOutDialog(IViewModelBase owner);

        bool TryCacheSignIn(EncryptedString identifier, Organization selectedOrganization);

        bool TryForgetSignIn();
    }
}
