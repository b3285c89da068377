/*
 * Upgrades the server registry from version 4 to 5 by deleting the ExternalIPAddress value from
 * the server base key on the local machine.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    public class ServerVersion4To5 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public ServerVersion4To5(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion => 4;
        public int ToVersion => 5;

        public void Upgrade()
        {
            // The key is opened on the local machine through CreateLocal with the server base
            // path, as each server script here that touches the registry does.
            IRegistryAccessor serverRegistryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
            serverRegistryAccessor.DeleteValue("ExternalIPAddress");
        }
    }
}
