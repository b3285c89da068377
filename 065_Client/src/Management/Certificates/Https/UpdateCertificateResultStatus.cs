namespace Client.Management.Certificates.Https {
    /// <summary>
    /// The result status from a certificate update.
    /// </summary>
    public enum UpdateCertificateResultStatus {
        /// <summary>
        /// The command succeeded.
        /// </summary>
        Ok,
        /// <summary>
        /// The command failed.
        /// </summary>
        Failed,
        /// <summary>
        /// The command was cancelled.
        /// </summary>
        Canceled,
    }
}
