/*
 * Reads and writes the client language value through RegistryAccessor, always at
 * AcsClientRegistryKeys.LanguageKey. The preferred language lives under the current user root and
 * the installed language under the local machine root. Each method opens its root in a using
 * block, so the accessor is disposed after a single access. Failures are logged as warnings rather
 * than thrown, and access denials get their own message. Exceptions that IsNotFatal rejects still
 * propagate to the caller.
 */
using System;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.RegistryAccess;
using CA.Core.RegistryAccess.Configuration;

namespace AcsConfig.RegistryAccess
{
    public class LanguageRegistryAccessor : ILanguageRegistryAccessor
    {
        private readonly RegistryAccessor registryAccessor;

        public LanguageRegistryAccessor(IProductInformation productInformation)
        {
            // The accessor holds only productInformation, whose company and product names shape
            // the path that each root call opens.
            registryAccessor = new RegistryAccessor(productInformation);
        }

        public string GetPreferredLanguage()
        {
            try
            {
                using (OldRegistryAccessor root = registryAccessor.GetCurrentUserRoot())
                {
                    return root.GetString(AcsClientRegistryKeys.LanguageKey);
                }
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Warn($"Failed to get the preferred language. Access probably blocked by anti-virus application running on the system. Exception: {exception}");
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Failed to get the preferred language. Exception: {exception}");
            }

            // Callers get null after any logged failure, so a null result does not by itself mean
            // that the value is unset.
            return null;
        }

        public string GetInstalledLanguage()
        {
            try
            {
                using (OldRegistryAccessor root = registryAccessor.GetLocalMachineRoot())
                {
                    return root.GetString(AcsClientRegistryKeys.LanguageKey);
                }
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Warn($"Failed to get the installed language. Access probably blocked by anti-virus application running on the system. Exception: {exception}");
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Failed to get the installed language. Exception: {exception}");
            }

            return null;
        }

        public void SetPreferredLanguage(string language)
        {
            try
            {
                using (OldRegistryAccessor root = registryAccessor.GetCurrentUserRoot())
                {
                    // This writes to the current user root, so it leaves the value read by
                    // GetInstalledLanguage untouched. A failed write is only logged, and the
                    // caller is not told.
                    root.Set(AcsClientRegistryKeys.LanguageKey, language);
                }
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Warn($"Failed to set the preferred language. Access probably blocked by anti-virus application running on the system. Exception: {exception}");
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Failed to set the preferred language. Exception: {exception}");
            }
        }
    }
}
