/*
 * Upgrades the server registry from version 5 to 6 by renaming three values inside the server base
 * key. The two boolean message flags gain a Telemetry. prefix, and TrackId becomes
 * Telemetry.UserId. Each rename writes the new name before deleting the old one, so an absent
 * value is skipped and an interrupted rename leaves the old value readable.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    public class ServerVersion5To6 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public ServerVersion5To6(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion => 5;
        public int ToVersion => 6;

        public void Upgrade()
        {
            IRegistryAccessor serverRegistryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
            RenameBooleanValue(serverRegistryAccessor, "TelemetrySentDisableMessage", "Telemetry.SentDisableMessage");
            RenameBooleanValue(serverRegistryAccessor, "TelemetrySentEnableMessage", "Telemetry.SentEnableMessage");
            RenameStringValue(serverRegistryAccessor, "TrackId", "Telemetry.UserId");
        }

        private void RenameBooleanValue(IRegistryAccessor registryAccessor, string oldName, string newName)
        {
            // Null means the old value is absent. A stored false is still renamed, and any
            // existing value under the new name is overwritten.
            bool? oldValue = registryAccessor.GetBoolean(oldName);
            if (oldValue != null)
            {
                registryAccessor.Set(newName, oldValue.Value);
                registryAccessor.DeleteValue(oldName);
            }
        }
        
        private void RenameStringValue(IRegistryAccessor registryAccessor, string oldName, string newName)
        {
            // Only null is skipped, so an empty string is renamed as well.
            string oldValue = registryAccessor.GetString(oldName);
            if (oldValue != null)
            {
                registryAccessor.Set(newName, oldValue);
                registryAccessor.DeleteValue(oldName);
            }
        }
    }
}
