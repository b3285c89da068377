/*
 * Keeps the client language in two hives under one client root path. The installed language is
 * read from the local-machine accessor. The user's preferred language is read from and written to
 * the current-user accessor, so this class never changes the installed value.
 */
using CA.Core.ApplicationSettings;
using CA.Core.RegistryAccess;
using WindowsClientApi.Common.RegistryAccess.Acm;

namespace AcmConfig.RegistryAccess
{
    public class ClientLanguageRegistryAccessor : ILanguageRegistryAccessor
    {
        private readonly IRegistryAccessor currentUserAccessor;
        private readonly IRegistryAccessor localMachineAccessor;

        public ClientLanguageRegistryAccessor(IRegistryAccessorFactory registryAccessorFactory)
        {
            localMachineAccessor = registryAccessorFactory.CreateLocal(FensaRiaRegistryKeys.ClientRegistryRootPath);
            currentUserAccessor = registryAccessorFactory.CreateCurrentUser(FensaRiaRegistryKeys.ClientRegistryRootPath);
        }

        public string GetPreferredLanguage()
        {
            return currentUserAccessor.GetString(FensaRiaRegistryKeys.LanguageKey);
        }

        public string GetInstalledLanguage()
        {
            return localMachineAccessor.GetString(FensaRiaRegistryKeys.LanguageKey);
        }

        public void SetPreferredLanguage(string language)
        {
            // This writes to the same key that GetPreferredLanguage reads, so a later read in the
            // same user profile returns this value.
            currentUserAccessor.Set(FensaRiaRegistryKeys.LanguageKey, language);
        }
    }
}
