using AcmConfig.ApplicationSettings;

namespace MimetoConfig.ApplicationSettings
{
    /// <summary>
    /// The shutdown event of the client, the one setup signals for the ACM client.
    /// </summary>
    public static class MimetoIpcInfo
    {
        public static string GlobalClientShutdownEventName => AcmIpcInfo.GlobalClientShutdownEventName;
    }
}
