/*
 * Upgrades the server settings from version 1 to version 2. It migrates the server key from the
 * 32-bit to the 64-bit local-machine view, then removes the company key from the 32-bit view if
 * nothing is left in it. On a 32-bit operating system the script does nothing.
 */
using System;
using Telvonex.Core.Logging;
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcmConfig.RegistryUpgrade.Scripts.Server
{
    public class ServerVersion1To2 : IServerRegistryUpgradeScript
    {
        public const string Acm4ServerBasePath = @"Software\Telvonex Communications\TELVONEX Camera Management Server";

        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ServerVersion1To2(IRegistryAccessorFactory registryAccessorFactory)
        {
            this.registryAccessorFactory = registryAccessorFactory;
        }

        public int FromVersion => 1;

        public int ToVersion => 2;

        public void Upgrade()
        {
            // A 32-bit system has only one registry view, so the two accessors would point to the
            // same key and there is nothing to move.
            if (!Environment.Is64BitOperatingSystem)
            {
                Log.Info("This is a 32-bit OS, therefore there are nothing to migrate");
                return;
            }

            IRegistryAccessor accessor32 = registryAccessorFactory.CreateLocal32(Acm4ServerBasePath);
            IRegistryAccessor accessor64 = registryAccessorFactory.CreateLocal64(Acm4ServerBasePath);
            IRegistryViewMigrator registryViewMigrator = new RegistryViewMigrator(accessor32, accessor64);
            registryViewMigrator.Migrate();

            // This check runs after the migration, so it sees the state the migration leaves. The
            // key is deleted only when it is empty, which keeps any entries that other products
            // still have under the company key.
            IRegistryAccessor companyRegistryAccessor32 = this.registryAccessorFactory.CreateLocal32(@"Software\Telvonex Communications");
            if (companyRegistryAccessor32.IsEmpty())
            {
                Log.Info("Deleting empty company key in registry");
                companyRegistryAccessor32.DeleteRootKey();
            }
        }
    }
}
