/*
 * Upgrades the server settings from version 3 to version 4. It migrates the server key of the
 * older product name into the key of the renamed product. Both keys are opened in the default
 * local-machine view, so only the path differs.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcmConfig.RegistryUpgrade.Scripts.Server
{
    public class ServerVersion3To4 : IServerRegistryUpgradeScript
    {
        public const string Adm5ServerBasePath = @"Software\Telvonex Communications\TELVONEX Device Manager Server";
        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ServerVersion3To4(IRegistryAccessorFactory registryAccessorFactory)
        {
            this.registryAccessorFactory = registryAccessorFactory;
        }

        public int FromVersion => 3;
        public int ToVersion => 4;

        public void Upgrade()
        {
            // This literal equals ServerVersion1To2.Acm4ServerBasePath, the key that earlier
            // server steps use. Both must change together.
            IRegistryAccessor acm4RegistryAccessor = registryAccessorFactory.CreateLocal(@"Software\Telvonex Communications\TELVONEX Camera Management Server");
            IRegistryAccessor adm5RegistryAccessor = registryAccessorFactory.CreateLocal(Adm5ServerBasePath);

            IRegistryViewMigrator registryViewMigrator = new RegistryViewMigrator(acm4RegistryAccessor, adm5RegistryAccessor);
            registryViewMigrator.Migrate();
        }
    }
}
