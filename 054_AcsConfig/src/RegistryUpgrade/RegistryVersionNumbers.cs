/*
 * Gives the target version for each registry area. Each number matches the highest ToVersion among
 * that area's scripts: 13, 2 and 3.
 */
using CA.Core.RegistryUpgrade;

namespace AcsConfig.RegistryUpgrade
{
    public class RegistryVersionNumbers : IRegistryVersionNumbers
    {
        public int ServerVersion => 13;
        public int ClientCurrentUserVersion => 2;
        public int ClientLocalMachineVersion => 3;
    }
}
