namespace CA.Core.RemoteAccess
{
    /// <summary>
    /// Where the relay's usage service (RMR) is: the configured root (registry setting) or the default, plus the
    /// service's path.
    /// </summary>
    public static class RemoteAccessConstants
    {
        /// <summary>
        /// The vendor's relay address is not known here; without the setting this machine is asked.
        /// </summary>
        public const string DefaultBaseUri = "https://127.0.0.1";

        public const string RmrPath = "/rmr/";
    }
}
