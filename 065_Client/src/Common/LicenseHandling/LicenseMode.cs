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
        Reactivate = 2
    }
}
