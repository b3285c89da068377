namespace Client.Common.Certificates
{
    /// <summary>
    /// Outcome of asking for a passphrase.
    /// </summary>
    public enum TryGetPassphraseResultType
    {
        AlreadyExists,
        UserAddedPassphrase,
        Canceled,
        CertificateAuthorityExpired,
        CertificateAuthorityMissing,
        /// <summary>
        /// An empty passphrase is kept separate from Canceled.
        /// </summary>
        UserAddedEmptyPassphrase,
    }
}
