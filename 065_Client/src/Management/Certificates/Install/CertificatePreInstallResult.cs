namespace Client.Management.Certificates.Install;
/// <summary>
/// Result of pre-install certificate screening.
/// </summary>
public enum CertificatePreInstallResult
{
    /// <summary>
    /// Certificate is ok for use in the requested context.
    /// </summary>
    Ok,

    /// <summary>
    /// Certificate is in an invalid format.
    /// </summary>
    InvalidFileFormat,

    /// <summary>
    /// Certificate failed to load using provided password.
    /// </summary>
    WrongPassword,

    /// <summary>
    /// Certificate is not yet valid.
    /// </summary>
    BeforeValidityPeriod,

    /// <summary>
    /// Certificate validity period has expired.
    /// </summary>
    Expired,

    /// <summary>
    /// Certificate cannot be used as Certificate Authority
    /// </summary>
    InvalidCA,

    /// <summary>
    /// Certificate cannot be used as Code Signing Certificate.
    /// </summary>
    InvalidCS,
    Success,
    Valid,
}
