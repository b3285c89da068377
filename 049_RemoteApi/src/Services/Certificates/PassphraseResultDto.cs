namespace WindowsClientApi.Services.Certificates
{
    /// <summary>
    /// The outcome of storing the certificate authority's passphrase on a server.
    /// </summary>
    public enum PassphraseResultDto
    {
        Saved,
        UserAddedPassphrase,
        AlreadyExists,
        AlreadyExisted,
        MissingCertificateAuthority,
        CertificateAuthorityValidationError,
        UnknownError,
    }
}
