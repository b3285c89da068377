namespace AcsConfig.ApplicationSettings
{
    /// <summary>
    /// Constants used to set unique AppUserModelIDs for windows
    /// </summary>
    public static class AppUserModelID
    {
        /// <summary>
        /// The AppUserModelID for the main client
        /// </summary>
        public const string Client = "NorroVo.PribeVo.Client";

        /// <summary>
        /// The AppUserModelID for the service control
        /// </summary>
        public const string ServiceControl = "NorroVo.PribeVo.ServiceControl";
    }
}
