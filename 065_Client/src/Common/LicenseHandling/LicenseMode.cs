namespace Client.Common.LicenseHandling
{
    /// <summary>
    /// License mode
    /// Default is unregistered
    /// </summary>
    public enum LicenseMode
    {
        /// <summary>
        /// Explicit values keep stored numbers stable; zero also makes Unregistered the default.
        /// </summary>
        Unregistered = 0,
        Registered = 1,
        Reactivate = 2,

        // The name the licence splash gives the unregistered state (registration still needed).
        Update = Unregistered,

        // The name the status bar gives the same state (upgraded/NVR servers still need registering).
        SolmeBexRequired = Unregistered
    }
}
