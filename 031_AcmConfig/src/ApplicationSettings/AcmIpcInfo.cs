namespace AcmConfig.ApplicationSettings
{
    /// <summary>
    ///     Contains names of IPC event names that need to be shared between ACM Server and FensaRia
    /// </summary>
    public static class AcmIpcInfo
    {
        /// <summary>
        ///     Specifies the creator of the event only returns when it has completed its shutdown.
        /// </summary>
        public static string GlobalClientShutdownEventName => @"Global\47c060ce-4f65-4e6c-a927-d794ce48a516";

        /// <summary>
        ///     Specifies the creator of the event only returns when it has completed its shutdown.
        /// </summary>
        public static string GlobalAdminShutdownEventName => @"Global\E6ED1BB4-BF2E-11DF-93BD-56CADFD72085";
    }
}
