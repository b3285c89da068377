namespace Client.Application.LogOn
{
    /// <summary>
    /// Outcome of one log-on attempt.
    /// </summary>
    public enum LogOnResultCode
    {
        Unknown,
        Success,
        CredentialsMismatch,
        CredentialsMismatchNoAdUser,
        MyTelvonexCredentialsMismatch,
        CredentialsMissing,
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
        NtlmForwardFailed,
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
