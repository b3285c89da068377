/*
 * Upgrades the server settings from version 2 to version 3 by deleting one obsolete value from the
 * server key. The key is opened through the factory's default local-machine view, not a fixed
 * 32-bit or 64-bit one.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcmConfig.RegistryUpgrade.Scripts.Server
{
    public class ServerVersion2To3 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ServerVersion2To3(IRegistryAccessorFactory registryAccessorFactory)
        {
            this.registryAccessorFactory = registryAccessorFactory;
        }

        public int FromVersion => 2;

        public int ToVersion => 3;

        public void Upgrade()
        {
            IRegistryAccessor registryAccessor = registryAccessorFactory.CreateLocal(@"Software\Telvonex Communications\TELVONEX Camera Management Server");
            // Only this one named value is removed. Other values under the server key stay as they
            // are.
            registryAccessor.DeleteValue("CreateLinkLocalAddresses");
        }
    }
}
