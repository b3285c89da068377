namespace ServiceControl.Certificate
{
    /// <summary>
    /// Outcome of reading, importing, exporting or generating the server certificate.
    /// </summary>
    public enum CertificateOperationResult
    {
        Unknown,
        Success,
        PathNotFound,
        InvalidPassword,
        WeakRsaPrivateKey,
        ExpiredCertificate,
        NotYetValidCertificate
    }
}
