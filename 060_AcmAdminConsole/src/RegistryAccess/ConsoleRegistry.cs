namespace AcmAdminConsole.RegistryAccess
{
    using AcmConfig.RegistryAccess;

    /// <summary>
    /// Registry settings for the ADM internal stuff
    /// </summary>
    public static class ConsoleRegistry
    {
        /// <summary>
        /// Server registry settings
        /// </summary>
        public static ServerRegistryAccessor Server { get; private set; }

        /// <summary>
        /// A method used to initialize the registry settings in the console application
        /// </summary>
        public static void Initialize()
        {
            // This must run before any Operations setter; Server stays null until then.
            Server = new ServerRegistryAccessor(true);
        }
    }
}
