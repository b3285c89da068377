/*
 * Upgrades the server registry from version 8 to 9 by replacing the ProtectedExternalApiKey value
 * with a new GUID string written through SetProtected. A reboot-required flag is then set.
 */
using System;
using CA.Core.RegistryAccess;
using CA.Core.RegistryAccess.Configuration;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    public class ServerVersion8To9 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public ServerVersion8To9(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion => 8;
        public int ToVersion => 9;

        public void Upgrade()
        {
            IRegistryAccessor serverRegistryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);

            // The value left by ServerVersion7To8 is deleted rather than read, so the key
            // generated there is not kept.
            serverRegistryAccessor.DeleteValue(AcsServerRegistryKeys.ProtectedExternalApiKey);

            // The external api key is replaced by a newly generated one, stored protected.
            string externalApiKey = Guid.NewGuid().ToString();
            // Guid.ToString gives the 36-character hyphenated form, and each run of this step
            // yields a different key.
            serverRegistryAccessor.SetProtected(AcsServerRegistryKeys.ProtectedExternalApiKey, externalApiKey);
            SetComponentRebootRequired(serverRegistryAccessor);
        }

        private static void SetComponentRebootRequired(IRegistryAccessor registryAccessor)
        {
            registryAccessor.Set("RebootRequired", true);
        }
    }
}
