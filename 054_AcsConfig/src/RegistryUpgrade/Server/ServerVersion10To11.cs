/*
 * Upgrades the server registry from version 10 to 11 by deleting five proxy values from the server
 * base key on the local machine.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    /// <summary>
    /// Remove unused proxy values from registry
    /// </summary>
    public class ServerVersion10To11 : IServerRegistryUpgradeScript
    {
        private readonly IKnownRegistryPaths knownRegistryPaths;
        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ServerVersion10To11(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion => 10;

        public int ToVersion => 11;

        public void Upgrade()
        {
            var serverRegistryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
            // Each value is removed by its own call with no read beforehand. Other values in the
            // server base key are left as they are.
            serverRegistryAccessor.DeleteValue("ProxyType");
            serverRegistryAccessor.DeleteValue("ProxyHost");
            serverRegistryAccessor.DeleteValue("ProxyPort");
            serverRegistryAccessor.DeleteValue("ProxyException");
            serverRegistryAccessor.DeleteValue("ProxyBypassLocals");
        }
    }
}
