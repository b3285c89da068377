namespace Client.Common.SecureRemoteAccessV2
{
    /// <summary>
    /// Data usage and its limit, both in megabytes.
    /// </summary>
    public class SecureRemoteAccessV2DataUsage
    {
        public int UsageInMegaBytes { get; set; }

        public int LimitInMegaBytes { get; set; }

        public bool LimitReached { get; set; }

        /// <summary>
        /// The signed-in user may read the organization's data usage.
        /// </summary>
        public bool HasAccessToOrganization { get; set; }
    }
}
