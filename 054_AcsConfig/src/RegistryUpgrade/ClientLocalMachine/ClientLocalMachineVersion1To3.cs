/*
 * Declares a step from local-machine client version 1 to 3 whose Upgrade changes nothing, so only
 * the version number moves.
 */
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.ClientLocalMachine
{
    public class ClientLocalMachineVersion1To3 : IClientLocalMachineRegistryUpgradeScript
    {
        public int FromVersion => 1;
        public int ToVersion => 3;

        public void Upgrade()
        {
        }
    }
}
