/*
 * Holds the console's shared ServerRegistryAccessor. Server is null until Initialize creates it,
 * and each later call to Initialize replaces it.
 */
namespace AcsServiceControlConsole.RegistryAccess;

using AcsConfig.RegistryAccess;
using CA.Core.ApplicationSettings;

public static class ConsoleRegistry
{
    public static ServerRegistryAccessor Server { get; private set; }

    public static void Initialize(IProductInformation productInformation)
    {
        Server = new ServerRegistryAccessor(productInformation, true);
    }
}
