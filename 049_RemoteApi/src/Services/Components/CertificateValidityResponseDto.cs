namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// The server's verdict on a component's certificates. Ignored: the server accepts components unchecked.
    /// </summary>
    public enum CertificateValidityResponseDto
    {
        Ok,
        Ignored,
        NotSignedByTelvonex,
        NotTrusted,
    }
}
