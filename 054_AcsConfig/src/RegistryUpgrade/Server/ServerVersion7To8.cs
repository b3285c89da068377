/*
 * Upgrades the server registry from version 7 to 8 by deleting the ExternalApiKey value and
 * storing a newly generated GUID string under the ProtectedExternalApiKey name. A reboot-required
 * flag is then set.
 */
using System;
using CA.Core.RegistryAccess;
using CA.Core.RegistryAccess.Configuration;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    public class ServerVersion7To8 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public ServerVersion7To8(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion => 7;
        public int ToVersion => 8;

        public void Upgrade()
        {
            IRegistryAccessor serverRegistryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
            // The old value is discarded rather than copied into the new name.
            serverRegistryAccessor.DeleteValue("ExternalApiKey");

            // After this version the registry only contains the protected external api key,
            // so a new one is created here.
            string externalApiKey = Guid.NewGuid().ToString();
            // This is written with Set, not SetProtected. ServerVersion8To9 later deletes this
            // value and writes a fresh one through SetProtected.
            serverRegistryAccessor.Set(AcsServerRegistryKeys.ProtectedExternalApiKey, externalApiKey);
            SetComponentRebootRequired(serverRegistryAccessor);
        }

        /// <summary>
        /// This is the same flag write used by ServerVersion6To7 and ServerVersion8To9.
        /// </summary>
        private static void SetComponentRebootRequired(IRegistryAccessor registryAccessor)
        {
            registryAccessor.Set("RebootRequired", true);
        }
    }
}
