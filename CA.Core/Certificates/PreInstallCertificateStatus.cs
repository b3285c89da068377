namespace CA.Core.Certificates
{
    /// <summary>
    /// What reading a certificate file before installing it gave.
    /// </summary>
    public enum PreInstallCertificateStatus
    {
        Readable,
        InvalidFileFormat,
        WrongFilePassword,
        InvalidCAChain,
        InvalidCSChain
    }
}
