/*
 * Holds the settings a component needs to reach the ACS server and external data sources, and owns
 * the server certificate it carries. AcsServerBaseUrl is rebuilt on every read from
 * ExternalIPAddress and PortNumberBase, so both must be set first. Dispose releases the
 * certificate.
 */
using Telvonex.Vehicle.Data.ExternalData.Model;
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Vehicle.Data.ComponentConfiguration.Model
{
    public class Configuration : IDisposable
    {
        /// <summary>
        /// Factor converting metres per second to km/h (3.6) or mph (2.236936), chosen from the
        /// current region once at type initialization, so a later region change is not picked up.
        /// </summary>
        public static double SpeedMultiplicator = RegionInfo.CurrentRegion.IsMetric ? 3.6 : 2.236936; // km/h : mph

        private bool isDisposed;

        public string ExternalIPAddress { get; set; }
        public Guid? ExternalApiKey { get; set; }
        public string ExternalApiPublicCertificatePath { get; set; }
        public int? PortNumberBase { get; set; } // The base port number to use for the server
        public int ProxyPortNumber { get; set; }
        public X509Certificate2 ServerCertificate { get; set; }


        public string LongPollingTimeOut { get; set; }

        public string AcsServerBaseUrl { get => $"https://{ExternalIPAddress}:{PortNumberBase}/Acs/Api/"; }
        public Guid SessionId { get; set; }

        public ExternalDataSources ExternalDataSources { get; set; }

        public string ComponentCertPath { get; set; }

        public bool MaySendTelemetryData { get; set; }
        public string TelemetryUserId { get; set; }

        public string DeploymentEnvironment { get; set; }

        public string AcsVersion { get; set; }
        public string ComponentVersion { get; set; }
        public string GroupConfigurationWebPageId { get; set; }
        public string ListManagementWebPageId { get; set; }



        public override string ToString()
        {
            // The API key and certificate are left out of this text.
            return $"SessionId: {SessionId}\n" +
                   $"LongPollingTimeOut: {LongPollingTimeOut}\n" +
                   $"PortNumberBase: {PortNumberBase}\n" +
                   $"ExternalIPAddress: {ExternalIPAddress}\n" +
                   $"ExternalApiPublicCertificatePath: {ExternalApiPublicCertificatePath}";
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the certificate is disposed at most once.
            if (isDisposed)
                return;

            if (disposing)
            {
                ServerCertificate?.Dispose();
            }

            isDisposed = true;
        }
    }
}
