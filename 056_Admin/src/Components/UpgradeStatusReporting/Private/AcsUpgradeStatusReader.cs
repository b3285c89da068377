/*
 * Builds an UpgradeStatus from the Acs server's upgrade keys in the local registry. The accessor
 * is created once for the server root path, and every GetUpgradeStatus call reads current registry
 * values, so repeated polling sees changes.
 */
using Telvonex.Core.Logging;
using CA.Core.RegistryAccess;
using WindowsClientApi.Common.RegistryAccess.Acs;

namespace Admin.Components.UpgradeStatusReporting.Private
{
    public class AcsUpgradeStatusReader : IUpgradeStatusReader
    {
        private readonly IRegistryAccessor registryAccessor;
        
        public AcsUpgradeStatusReader(IRegistryAccessorFactory registryAccessorFactory)
        {
            registryAccessor = registryAccessorFactory.CreateLocal(AcsServerRegistryKeys.ServerRegistryRootPath);
        }

        public UpgradeStatus GetUpgradeStatus()
        {
            // Any exception from this first read is not caught here. A false flag short-circuits
            // to the default status without reading the remaining keys.
            if (!registryAccessor.GetBoolean(AcsServerRegistryKeys.DatabaseIsUpgradingKey))
            {
                return new UpgradeStatus();
            }

            try
            {
                var upgradeStatus = new UpgradeStatus(
                    registryAccessor.GetBoolean(AcsServerRegistryKeys.DatabaseIsBackingUpKey),
                    registryAccessor.GetInteger(AcsServerRegistryKeys.DatabaseCurrentVersionKey),
                    registryAccessor.GetInteger(AcsServerRegistryKeys.DatabaseUpgradeStartVersionKey),
                    registryAccessor.GetInteger(AcsServerRegistryKeys.DatabaseUpgradeTargetVersionKey),
                    registryAccessor.GetInteger(AcsServerRegistryKeys.DatabaseProgressPercentKey),
                    registryAccessor.GetInteger(AcsServerRegistryKeys.DatabaseNextProgressPercentKey));
                return upgradeStatus;
            }
            catch (RegistryKeyException e)
            {
                Log.Error("Could not read status from registry. {0}", e);
            }
            catch (InvalidRegistryValueException e)
            {
                Log.Error("Could not read status from registry. {0}", e);
            }
            catch (RegistryAccessException e)
            {
                Log.Error("Could not read status from registry. {0}", e);
            }

            // Only reached after a caught registry exception. Callers must tell this null, meaning
            // the read failed, apart from a default status, meaning no upgrade is running.
            return null;
        }
    }
}
