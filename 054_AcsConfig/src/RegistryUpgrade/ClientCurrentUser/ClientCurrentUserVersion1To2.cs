/*
 * Upgrades the current-user client registry from version 1 to 2 by moving four telemetry values
 * from the old client base key to the new one under new names. The old key is then removed once it
 * holds nothing. Each move copies the value before deleting it, so a value missing from the old
 * key is skipped and a failed write leaves the original in place.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.ClientCurrentUser
{
    /// <summary>
    /// Move telemetry settings to new path
    /// </summary>
    public class ClientCurrentUserVersion1To2 : IClientCurrentUserRegistryUpgradeScript
    {
        private static readonly string OldBasePath = @"SOFTWARE\Telvonex Communications\PribeVo Client";
        private static readonly string NewBasePath = @"SOFTWARE\Telvonex Communications\PribeVo";

        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ClientCurrentUserVersion1To2(IRegistryAccessorFactory registryAccessorFactory)
        {
            this.registryAccessorFactory = registryAccessorFactory;
        }

        public int FromVersion => 1;
        public int ToVersion => 2;

        public void Upgrade()
        {
            IRegistryAccessor oldRegistryAccessor = registryAccessorFactory.CreateCurrentUser(OldBasePath);
            IRegistryAccessor newRegistryAccessor = registryAccessorFactory.CreateCurrentUser(NewBasePath);

            MoveBooleanValue(oldRegistryAccessor, newRegistryAccessor, "Telemetry", "Telemetry.MayShareAnonymousData");
            MoveBooleanValue(oldRegistryAccessor, newRegistryAccessor, "TelemetrySentDisableMessage", "Telemetry.SentDisableMessage");
            MoveBooleanValue(oldRegistryAccessor, newRegistryAccessor, "TelemetrySentEnableMessage", "Telemetry.SentEnableMessage");
            MoveStringValue(oldRegistryAccessor, newRegistryAccessor, "TrackId", "Telemetry.UserId");

            // This check runs only after all four moves, so any value the script does not move
            // keeps the old key alive; an old key that was already empty is deleted as well.
            if (oldRegistryAccessor.GetAllSubValues().Count == 0)
            {
                oldRegistryAccessor.DeleteRootKey();
            }
        }

        private static void MoveBooleanValue(IRegistryAccessor oldLocation, IRegistryAccessor newLocation, string oldName, string newName)
        {
            // A null result marks a missing value. A stored false is still moved, since only null
            // is skipped.
            bool? oldValue = oldLocation.GetBoolean(oldName);
            if (oldValue != null)
            {
                newLocation.Set(newName, oldValue.Value);
                oldLocation.DeleteValue(oldName);
            }
        }
        
        /// <summary>
        /// This uses the same copy-then-delete order as MoveBooleanValue. An empty string is moved
        /// too; only null is skipped.
        /// </summary>
        private static void MoveStringValue(IRegistryAccessor oldLocation, IRegistryAccessor newLocation, string oldName, string newName)
        {
            string oldValue = oldLocation.GetString(oldName);
            if (oldValue != null)
            {
                newLocation.Set(newName, oldValue);
                oldLocation.DeleteValue(oldName);
            }
        }
    }
}
