/*
 * Upgrades per-user client settings from version 2 to version 3. It migrates the key that version
 * 2 targets into the per-user key of the renamed product. Both keys are opened in the 64-bit view,
 * so only the path changes.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcmConfig.RegistryUpgrade.Scripts.ClientCurrentUser
{
    public class ClientCurrentUserVersion2To3 : IClientCurrentUserRegistryUpgradeScript
    {
        public const string Adm5ClientBasePath = @"Software\Telvonex Communications\TELVONEX Device Manager Client";
        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ClientCurrentUserVersion2To3(IRegistryAccessorFactory registryAccessorFactory)
        {
            this.registryAccessorFactory = registryAccessorFactory;
        }

        public int FromVersion => 2;
        public int ToVersion => 3;

        public void Upgrade()
        {
            // This literal equals ClientCurrentUserVersion1To2.Acm4ClientBasePath. If one changes,
            // the other must change too, or this step will read from a key that the previous step
            // did not target.
            IRegistryAccessor acm4RegistryAccessor = registryAccessorFactory.CreateCurrentUser64(@"Software\Telvonex Communications\TELVONEX Camera Management Client");
            IRegistryAccessor adm5RegistryAccessor = registryAccessorFactory.CreateCurrentUser64(Adm5ClientBasePath);

            IRegistryViewMigrator registryViewMigrator = new RegistryViewMigrator(acm4RegistryAccessor, adm5RegistryAccessor);
            registryViewMigrator.Migrate();
        }
    }
}
