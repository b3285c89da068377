/*
 * Upgrades per-user client settings from version 1 to version 2. It moves values between two
 * product keys under the company key, from the 32-bit view of the older product's key to the
 * 64-bit view of the newer product's key.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcmConfig.RegistryUpgrade.Scripts.ClientCurrentUser
{
    public class ClientCurrentUserVersion1To2 : IClientCurrentUserRegistryUpgradeScript
    {
        /// <summary>
        /// This value is public, and the next script's Upgrade uses the same literal path as its
        /// first accessor.
        /// </summary>
        public const string Acm4ClientBasePath = @"Software\Telvonex Communications\TELVONEX Camera Management Client";

        private const string Acm3ClientBasePath = @"Software\Telvonex Communications\TELVONEX Camera Management 3";

        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ClientCurrentUserVersion1To2(IRegistryAccessorFactory registryAccessorFactory)
        {
            this.registryAccessorFactory = registryAccessorFactory;
        }

        public int FromVersion => 1;

        public int ToVersion => 2;

        public void Upgrade()
        {
            // The two views differ on purpose. The older location is opened in the 32-bit view,
            // and the newer one in the 64-bit view.
            IRegistryAccessor acm3RegistryAccessor = registryAccessorFactory.CreateCurrentUser32(Acm3ClientBasePath);
            IRegistryAccessor acm4RegistryAccessor = registryAccessorFactory.CreateCurrentUser64(Acm4ClientBasePath);

            // The older location is passed first and the newer second, the same order every script
            // here uses.
            IRegistryViewMigrator registryViewMigrator = new RegistryViewMigrator(acm3RegistryAccessor, acm4RegistryAccessor);
            registryViewMigrator.Migrate();
        }
    }
}
