namespace Telvonex.ClientCommunication.Connection.Private.CertificateValidation
{
    /// <summary>
    /// Status for certificate validation
    /// </summary>
    public enum CertificateValidationStatus
    {
        /// <summary>
        /// Not valid
        /// </summary>
        Invalid,

        /// <summary>
        /// Valid
        /// </summary>
        Valid,

        /// <summary>
        /// New and unknown certificate path. (And the ChainElement is also new)
        /// </summary>
        Untrusted,
    }
}
