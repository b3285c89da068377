/*
 * Declares a server step from version 1 to 4 whose Upgrade changes nothing, so only the version
 * number moves.
 */
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    public class ServerVersion1To4 : IServerRegistryUpgradeScript
    {
        public int FromVersion => 1;
        public int ToVersion => 4;

        public void Upgrade()
        {
        }
    }
}
