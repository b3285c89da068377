/*
 * Upgrades the server registry from version 12 to 13 by deleting the two telemetry message flags
 * that ServerVersion5To6 renamed into the server base key.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    public class ServerVersion12To13 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public ServerVersion12To13(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion => 12;

        public int ToVersion => 13;

        public void Upgrade()
        {
            var serverRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);

            // Only these two flags are deleted; Telemetry.UserId, also written by the 5-to-6
            // rename, stays.
            serverRegistry.DeleteValue("Telemetry.SentDisableMessage");
            serverRegistry.DeleteValue("Telemetry.SentEnableMessage");
        }
    }
}
