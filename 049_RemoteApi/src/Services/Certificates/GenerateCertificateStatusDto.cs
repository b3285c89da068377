namespace WindowsClientApi.Services.Certificates
{
    /// <summary>
    /// Outcome of generating a certificate authority.
    /// </summary>
    public enum GenerateCertificateStatusDto
    {
        Success,
        Failed,
    }
}
