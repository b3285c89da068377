namespace WindowsClientApi.Services.Certificates
{
    /// <summary>
    /// Outcome of importing a certificate authority.
    /// </summary>
    public enum ImportCertificateStatusDto
    {
        Success,
        CAChainValidationFailed,
        Failed,
    }
}
