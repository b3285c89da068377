/*
 * Holds the one ServerRegistryAccessor that Operations uses; Server stays null until Main calls
 * Initialize.
 */
using AcmConfig.RegistryAccess;
using CA.Core.RegistryAccess;

namespace AcmAdminConsole.RegistryAccess
{
    public static class ConsoleRegistry
    {
        public static ServerRegistryAccessor Server { get; private set; }

        public static void Initialize()
        {
            Server = new ServerRegistryAccessor(true);
        }
    }
}
