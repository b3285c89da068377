namespace Telvonex.ClientCommunication.Connection.Private.CertificateValidation
{
    /// <summary>
    /// Creates an appropriate certificate validator based on available info
    /// </summary>
    public interface ICertificateValidatorCreator
    {
        /// <summary>
        /// Creates the certificate validator
        /// </summary>
        /// <param name="ipAddress">Address of the server</param>
        /// <param name="isSecureRemoteAccessServer">Is Secure Remote Access Server (AddressV2)</param>
        /// <param name="protocolType">Protocol type of the connection</param>
        /// <returns>The creates validator</returns>
        CertificateValidatorBase CreateValidator(string ipAddress, bool isSecureRemoteAccessServer, ProtocolType protocolType);
    }
}
