/*
 * Reads and writes the client's language settings. The preferred language is stored per user and
 * is the only value this class writes. The installed language is read from the local machine.
 */
namespace AcmConfig.RegistryAccess
{
    using CA.Core.ApplicationSettings;
    using CA.Core.RegistryAccess;
    using WindowsClientApi.Common.RegistryAccess.Acm;

    public class ClientLanguageRegistryAccessor : ILanguageRegistryAccessor
    {
        private readonly IRegistryAccessor currentUserAccessor;
        private readonly IRegistryAccessor localMachineAccessor;

        public ClientLanguageRegistryAccessor(IRegistryAccessorFactory registryAccessorFactory)
        {
            // Both accessors use the same client root path and differ only in hive. As a result,
            // LanguageKey names two separate values: one machine-wide and one per user.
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
            currentUserAccessor.Set(FensaRiaRegistryKeys.LanguageKey, language);
        }
    }
}
