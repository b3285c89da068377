namespace Client.Management.Certificate.Install
{
    /// <summary>
    /// Status of the processing of a certificate for installation.
    /// </summary>
    public enum CertificatePreInstallResult
    {
        /// <summary>
        /// Only Ok certificates count as installable. WrongPassword is the one failure that allows
        /// another password attempt.
        /// </summary>
        Ok = 0,
        InvalidFileFormat = 1,
        WrongPassword = 2,
        Unmatchable = 3,
        MultiMatch = 4,
        Expired = 5,
    }
}
