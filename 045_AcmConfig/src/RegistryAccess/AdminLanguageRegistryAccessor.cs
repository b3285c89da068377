/*
 * Reads the installed language from the server root key in the local-machine hive. No preferred
 * language is kept for this role, so GetPreferredLanguage always returns null and
 * SetPreferredLanguage stores nothing.
 */
using CA.Core.ApplicationSettings;
using CA.Core.RegistryAccess;
using WindowsClientApi.Common.RegistryAccess.Acm;

namespace AcmConfig.RegistryAccess
{
    public class AdminLanguageRegistryAccessor : ILanguageRegistryAccessor
    {
        private readonly IRegistryAccessor localMachineAccessor;

        public AdminLanguageRegistryAccessor(IRegistryAccessorFactory registryAccessorFactory)
        {
            // One accessor is opened at construction and reused for every read.
            localMachineAccessor = registryAccessorFactory.CreateLocal(AcmServerRegistryKeys.ServerRegistryRootPath);
        }

        public string GetPreferredLanguage()
        {
            return null;
        }

        public string GetInstalledLanguage()
        {
            return localMachineAccessor.GetString(AcmServerRegistryKeys.LanguageKey);
        }

        public void SetPreferredLanguage(string language)
        {
        }
    }
}
