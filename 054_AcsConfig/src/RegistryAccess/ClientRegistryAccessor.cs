/*
 * Reads the RmrRootKey string from the current user's registry root, reached through a
 * RegistryAccessor built once from the product information.
 */
using CA.Core.ApplicationSettings;
using CA.Core.RegistryAccess;
using WindowsClientApi.Common.RegistryAccess.Acs;

namespace AcsConfig.RegistryAccess
{
    public class ClientRegistryAccessor : ISecureRemoteAccessRegistrySettings
    {
        private readonly RegistryAccessor registryAccessor;

        public ClientRegistryAccessor(IProductInformation productInformation)
        {
            this.registryAccessor = new RegistryAccessor(productInformation);
        }

        public string GetRmrRoot()
        {
            // The using block disposes the current-user root right after the single read, so each
            // call obtains a fresh one.
            using (OldRegistryAccessor currentUserRoot = this.registryAccessor.GetCurrentUserRoot())
                return currentUserRoot.GetString(AcsClientRegistryKeys.RmrRootKey);
        }
    }
}
