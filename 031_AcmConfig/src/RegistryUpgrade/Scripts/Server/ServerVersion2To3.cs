/*
 * Upgrades server settings from version 2 to 3 by deleting the CreateLinkLocalAddresses value
 * under the server base path.
 */
namespace AcmConfig.RegistryUpgrade.Scripts.Server
{
    using CA.Core.RegistryAccess;
    using CA.Core.RegistryUpgrade.Scripts;

    public class ServerVersion2To3 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public ServerVersion2To3(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion
        {
            get { return 2; }
        }

        public int ToVersion
        {
            get { return 3; }
        }

        public void Upgrade()
        {
            // Unlike the 1-to-2 step, this uses CreateLocal rather than an explicit 32-bit or
            // 64-bit accessor, so the view is left to the factory.
            var serverRegistryKey = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
            serverRegistryKey.DeleteValue("CreateLinkLocalAddresses");
        }
    }
}
