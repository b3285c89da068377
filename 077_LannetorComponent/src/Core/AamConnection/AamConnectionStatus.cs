namespace Lannetor.Component.Core.AamConnection;

/// <summary>
/// State of the link to the audio server as the connection listener last saw it.
/// </summary>
public enum AamConnectionStatus
{
    Unknown,
    Disconnected,
    Connecting,
    Connected,
    ConnectionFailed,
    LostConnection,
    NotInstalled,
    NotRunning,
    Unlicensed,
    UntrustedCertificate,
    AamApiNotEnabled,
    UnsupportedAamVersion,
    UnsupportedAcsVersion,
    VersionError,
}
