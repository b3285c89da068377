namespace Client.Application.LogOn
{
    /// <summary>
    /// State of a server in the server status list: log-on progress, connection state, or why the
    /// last log-on failed.
    /// </summary>
    public enum ServerStatusCode
    {
        NotConnected,
        LogOnStarting,
        LogOnSuccessful,
        LogOnCanceled,
        Connected,
        Disconnecting,
        Disconnected,
        LoggedOff,
        Reconnecting,
        ReconnectionFailed,
        CredentialsMismatch,
        CredentialsMissing,
        AuthenticationFailed,
        AccessDenied,
        NoContact,
        NoServerResponse,
        CommunicationFailure,
        ResolveHostNameFailure,
        NoLicenseChosen,
        AlreadyConnected,
        ServerMismatch,
        ServerTooBusy,
        ServerSessionFailure,
        ProtocolVersionMismatch,
        SecurityVerificationFailed,
        CertificateFirstTrust,
        NtlmRejectedAndHostnameWasUsed,
        NtlmRejectedAndIpWasUsed,
        RemoteAccessNoContact,
        RemoteAccessV2NoOrganization,
        RemoteAccessV2NoProxySet,
        RemoteAccessV2NoServer,
        TemporaryUserProfile,
        UserProfileInvalidPath,
        UserProfilePermissionDenied,
        EntraIdNotSupported,
        EntraIdSignInCancelled,
        EntraIdSignInFailed,
        IamError,
    }
}
