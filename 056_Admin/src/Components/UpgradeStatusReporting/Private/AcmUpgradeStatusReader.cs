/*
 * Reads the Acm server's database upgrade state from the local registry and packs it into an
 * UpgradeStatus snapshot. The accessor is bound to the server root path once, in the constructor,
 * and each GetUpgradeStatus call reads fresh values, so callers can poll it repeatedly.
 */
using Telvonex.Core.Logging;
using CA.Core.RegistryAccess;
using WindowsClientApi.Common.RegistryAccess.Acm;

namespace Admin.Components.UpgradeStatusReporting.Private
{
    public class AcmUpgradeStatusReader : IUpgradeStatusReader
    {
        private readonly IRegistryAccessor registryAccessor;

        public AcmUpgradeStatusReader(IRegistryAccessorFactory registryAccessorFactory)
        {
            registryAccessor = registryAccessorFactory.CreateLocal(AcmServerRegistryKeys.ServerRegistryRootPath);
        }

        public UpgradeStatus GetUpgradeStatus()
        {
            // This flag is read outside the try block, so exceptions from it are not caught here.
            // When it is false, the other keys are skipped and the default not-upgrading status is
            // returned.
            if (!registryAccessor.GetBoolean(AcmServerRegistryKeys.DatabaseIsUpgradingKey))
            {
                return new UpgradeStatus();
            }

            try
            {
                var upgradeStatus = new UpgradeStatus(
                    registryAccessor.GetBoolean(AcmServerRegistryKeys.DatabaseIsBackingUpKey),
                    registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseCurrentVersionKey),
                    registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseUpgradeStartVersionKey),
                    registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseUpgradeTargetVersionKey),
                    registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseProgressPercentKey),
                    registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseNextProgressPercentKey));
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

            // Reached only after one of the three registry exceptions was caught. Null therefore
            // means the status could not be read, unlike the default status, which means no
            // upgrade is running.
            return null;
        }
    }
}
