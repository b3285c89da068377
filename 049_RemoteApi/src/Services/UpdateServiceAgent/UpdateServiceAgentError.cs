using System.Runtime.Serialization;

namespace WindowsClientApi.Services.UpdateServiceAgent
{
    /// <summary>
    /// The last error of the update agent; the errors of both generations of the agent.
    /// </summary>
    [DataContract]
    public enum UpdateServiceAgentError
    {
        [EnumMember] None,
        [EnumMember] UpdateCheckFailed,
        [EnumMember] DiskFull,
        [EnumMember] DotNetFailure,
        [EnumMember] GetStatusError,
        [EnumMember] WcfUnreachable,
        [EnumMember] ConnectTimeout,
        [EnumMember] DownloadRedirectError,
        [EnumMember] DownloadHttpsError,
        [EnumMember] DownloadFailed,
        [EnumMember] DownloadCertificateError,
        [EnumMember] DownloadNetworkFailure,
        [EnumMember] BackupFailed,
        [EnumMember] SignCheckFailed,
        [EnumMember] FinalizeFailed,
        [EnumMember] InstallFailed,
        [EnumMember] OSNotSupported,
        [EnumMember] AgentLocalDiskFull,
        [EnumMember] ClientLocalDiskFull,
        [EnumMember] ArgumentOutOfRange,
        [EnumMember] DownloadTimeout,
        [EnumMember] HashCheckFailure,
        [EnumMember] InconclusiveDownload,
        [EnumMember] InconsistentHash,
        [EnumMember] InstallActionFailed,
        [EnumMember] InstallTimeout,
        [EnumMember] InstallerFailed,
        [EnumMember] IoCommunication,
        [EnumMember] ObjectDisposed,
        [EnumMember] OpenInstaller,
        [EnumMember] ServiceAgentCommunication,
        [EnumMember] UnknownServiceAgentException,
        [EnumMember] UpdateServiceMissing,
        [EnumMember] UpdatesDisabled,
        [EnumMember] UrlOverrideAccessNotPermitted,
    }
}
