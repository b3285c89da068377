/*
 * A mutable settings object the services share. It holds the registry values loaded by
 * ConfigurationService, the server certificate set by CertificateService, the event session id and
 * the cached external data sources.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Lpr.Plugin.ExternalData;

namespace Lpr.Plugin.Configuration
{
    /// <summary>
    /// Represents local configuration
    /// </summary>
    public class Configuration
    {
        public string ExternalIPAddress { get; set; }
        public Guid? ExternalApiKey { get; set; }
        public string ExternalApiPublicCertificatePath { get; set; }
        public int? PortNumberBase { get; set; }
        public X509Certificate2 ServerCertificate { get; set; }
        public string LongPollingTimeOut { get; set; }
        public string ACSServerBaseUrl => string.Format($"https://{ExternalIPAddress}:{PortNumberBase}/Acs/Api/");
        public Guid SessionId { get; set; }
        public ExternalDataSources ExternalDataSources { get; set; }

        /// <summary>
        /// Used for log output; it leaves out the API key and the certificate.
        /// </summary>
        public override string ToString()
        {
            return @$"SessionId: {SessionId}
LongPollingTimeOut: {LongPollingTimeOut}
PortNumberBase: {PortNumberBase}
ExternalIPAddress: {ExternalIPAddress}
ExternalApiPublicCertificatePath: {ExternalApiPublicCertificatePath}";
        }
    }
}
