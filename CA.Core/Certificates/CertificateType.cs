namespace CA.Core.Certificates
{
    /// <summary>
    /// The kind of a certificate as the client shows it: the key usages a device reports
    /// (ClientVerification ... TimeStamping), how a client/server certificate came to be (Signed, Generated, Valid,
    /// Authenticated, Client, Server), the CA kinds (Signing, Root, CACertificate) and Unknown for a file not yet read.
    /// </summary>
    public enum CertificateType
    {
        Unknown,
        Client,
        Server,
        Signed,
        Generated,
        Valid,
        Authenticated,
        Signing,
        Root,
        CACertificate,
        ClientVerification,
        CodeSigning,
        DocumentSigning,
        EncryptionAndDecryption,
        NonEncryptionAndDecryption,
        Other,
        ServerVerification,
        TimeStamping,
        ClientServer
    }
}
