using AcsConfig.RegistryAccess;

namespace AcsAdminConsole.RegistryAccess
{
    /// <summary>
    /// Contains registry accesors for the server's desired registry values in the registry.
    /// </summary>
    /// <remarks>Use this class instead of <seealso cref="AcsConfig.RegistryAccess.ServerRegistryAccessor"/> when applicable.</remarks>
    public static class ConsoleRegistry
    {
        /// <summary>
        /// Must be called before Server is used. Main calls it before any setting is applied.
        /// </summary>
        public static void Initialize()
        {
            Server = new ServerRegistryAccessor(CA.Core.ApplicationSettings.SettingsService.Get<CA.Core.ApplicationSettings.IProductInformation>(), true);
        }

        /// <summary>
        /// Gets the server's desired registry accesor.
        /// </summary>
        public static ServerRegistryAccessor Server { get; private set; } 
    }
}
