/*
 * Statuses a discovered device can hold: Ready and Communicating, then communication, support,
 * firmware, codec, tilt, HTTPS certificate and credential problems, and root credential setup.
 * Connectable is an alias that carries Ready's value, so the two compare equal.
 */
namespace Client.Configuration.Discovery.Private.Status
{
    public enum DiscoveredDeviceStatus
    {
        /// <summary>
        /// Unknown is the zero default, so a status that was never set reads as Unknown.
        /// </summary>
        Unknown,
        Ready,
        Communicating,
        CommunicationError,
        ModelNotSupported,
        ObsoleteFirmware,
        IncompatibleDevice,
        FaultyDevice,
        UnsupportedOnvifDevice,
        UnsupportedCompanionLine,
        UnsupportedVideoCodec,
        UnsupportedAudioCodec,
        TiltOrientationNotSet,
        HttpsCertificateAuthorityExpired,
        HttpsCertificateNameMismatch,
        HttpsCertificateNotTrusted,
        InvalidCredentialsEncrypted,
        InvalidCredentialsUnencrypted,
        SetRootCredentials,
        // The name the status update gives the ready state.
        Connectable = Ready
    }
}
