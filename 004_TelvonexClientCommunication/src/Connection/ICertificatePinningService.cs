using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.ClientCommunication.Connection.Private.CertificateValidation;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// Service for managing and validating certificates based on DNS endpoints
    /// </summary>
    public interface ICertificatePinningService
    {
        /// <summary>
        /// Validate a certificate for a given DNS endpoint
        /// </summary>
        /// <param name="certificate">Certificate for validation</param>
        /// <param name="endPoint">Address of the server the certificate was given</param>
        /// <param name="sslPolicyErrors">Used for determining the validation status, if the certificate isn't trusted or pinned before</param>
        /// <returns>Validation result from the validation</returns>
        CertificateValidationResult Validate(X509Certificate certificate, DnsEndPoint endPoint, SslPolicyErrors sslPolicyErrors);

        /// <summary>
        /// Gets all the servers and their respected certificate hashes
        /// </summary>
        /// <returns>Certificate hashes</returns>
        IReadOnlyDictionary<string, string> GetAll();

        /// <summary>
        /// Add or replace a pinned certificate hash for a given DNS endpoint
        /// </summary>
        /// <param name="dnsEndPoint">Address of the DNS endpoint</param>
        /// <param name="sha256Hash">Sha 256 certificate hash</param>
        void AddOrReplace(DnsEndPoint dnsEndPoint, string sha256Hash);

        /// <summary>
        /// Try to get a pinned certificate hash for a DNS endpoint
        /// </summary>
        /// <param name="dnsEndPoint">DNS endpoint to search from</param>
        /// <param name="sha256">Pinned cert hash</param>
        /// <returns>True if a succesful retrieving</returns>
        bool TryGet(DnsEndPoint dnsEndPoint, out string sha256);
    }
}
