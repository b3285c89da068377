/*
 * Upgrades server settings from version 1 to 2. On a 64-bit OS, it runs RegistryViewMigrator over
 * the server base path in the 32-bit and 64-bit local-machine views. It then deletes the 32-bit
 * company key above that path if IsEmpty reports it empty. On a 32-bit OS it only logs and
 * returns, since there is a single registry view.
 */
namespace AcmConfig.RegistryUpgrade.Scripts.Server
{
    using Telvonex.Core.Logging;
    using CA.Core.RegistryAccess;
    using CA.Core.RegistryUpgrade;
    using CA.Core.RegistryUpgrade.Scripts;
    using System;

    public class ServerVersion1To2 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public ServerVersion1To2(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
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
            if (!Environment.Is64BitOperatingSystem)
            {
                Log.Info("This is a 32-bit OS, therefore there are nothing to migrate");
                return;
            }

            // Both accessors open the same server base path and differ only in view.
            var registryAccessor32 = registryAccessorFactory.CreateLocal32(knownRegistryPaths.ServerBasePath);
            var registryAccessor64 = registryAccessorFactory.CreateLocal64(knownRegistryPaths.ServerBasePath);
            new RegistryViewMigrator(registryAccessor32, registryAccessor64).Migrate();

            // Opens the parent of the server path in the 32-bit view. After migration, that parent
            // may hold nothing more.
            var clientParent32 = registryAccessorFactory.CreateLocal32(knownRegistryPaths.ServerCompanyPath);

            // The key is removed only when IsEmpty reports true; otherwise it is left in place.
            if (clientParent32.IsEmpty())
            {
                Log.Info("Deleting empty company key in registry");
                clientParent32.DeleteRootKey();
            }
        }
    }
}
