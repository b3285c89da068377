/*
 * Serves the language settings for the admin side from the server's local-machine registry root.
 * There is no per-user preferred language on this side, so reading it gives null and setting it
 * throws.
 */
namespace AcmConfig.RegistryAccess
{
    using System;
    using CA.Core.ApplicationSettings;
    using CA.Core.RegistryAccess;
    using WindowsClientApi.Common.RegistryAccess.Acm;

    public class AdminLanguageRegistryAccessor : ILanguageRegistryAccessor
    {
        private readonly IRegistryAccessor localMachineAccessor;

        public AdminLanguageRegistryAccessor(IRegistryAccessorFactory registryAccessorFactory)
        {
            // One accessor is created here and reused for every read.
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
            // For now, only client should be able to set this...
            throw new NotSupportedException();
        }
    }
}
