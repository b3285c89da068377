/*
 * Upgrades the client's current-user settings from version 1 to 2. It hands RegistryViewMigrator
 * an accessor on the older client key in the 32-bit view and one on the current client key in the
 * 64-bit view, then runs Migrate.
 */
namespace AcmConfig.RegistryUpgrade.Scripts.ClientCurrentUser
{
    using CA.Core.RegistryAccess;
    using CA.Core.RegistryUpgrade;
    using CA.Core.RegistryUpgrade.Scripts;

    public class ClientCurrentUserVersion1To2 : IClientCurrentUserRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        
        /// <summary>
        /// The two paths differ in their last segment, so this step changes both the registry view
        /// and the key name.
        /// </summary>
        private const string Acm3ClientBasePath = @"Software\Telvonex Communications\TELVONEX Camera Management 3";
        private const string Acm4ClientBasePath = @"Software\Telvonex Communications\TELVONEX Camera Management Client";

        public ClientCurrentUserVersion1To2(IRegistryAccessorFactory registryAccessorFactory)
        {
            this.registryAccessorFactory = registryAccessorFactory;
        }

        public int FromVersion
        {
            get { return 1; }
        }

        public int ToVersion
        {
            get { return 2; }
        }

        public void Upgrade()
        {
            // The 32-bit accessor on the old path is passed first and the 64-bit accessor on the
            // new path second.
            var registryAccessor32 = registryAccessorFactory.CreateCurrentUser32(Acm3ClientBasePath);
            var registryAccessor64 = registryAccessorFactory.CreateCurrentUser64(Acm4ClientBasePath);
            new RegistryViewMigrator(registryAccessor32, registryAccessor64).Migrate();
        }
    }
}
