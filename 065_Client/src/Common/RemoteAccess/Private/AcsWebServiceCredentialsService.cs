/*
 * Holds web-service credentials that Set stores and later hands out. GetWebServiceCredentialsAsync
 * wraps the stored client certificate and token credentials. GetDeviceCertificateAsync looks up a
 * server by its id and returns that server's certificate fingerprint. Set has to run before either
 * getter is used. The certificate and token sit in static fields, so they are shared by every
 * instance, while the server set belongs to this instance.
 */
using Telvonex.Core.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;
using CA.Core.RemoteAccess.RemoteStorage;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.PeerToPeer;

namespace Client.Common.RemoteAccess.Private
{
    [SingleInstance]
    class AcsWebServiceCredentialsService : IAcsWebServiceCredentialsService, IWebServiceCredentialsService
    {
        /// <summary>
        /// Static, so each Set call overwrites the certificate and token for all instances at once.
        /// </summary>
        private static X509Certificate2 clientCertificateImpl;
        private static TokenCredentials clientCredentials;
        private ISet<RemoteStorageServerInfo> serverInfosImpl;

        public Task<WebServiceCredentials> GetWebServiceCredentialsAsync()
        {
            return Task.FromResult(new WebServiceCredentials(clientCertificateImpl, clientCredentials));
        }

        public Task<DeviceCertificate> GetDeviceCertificateAsync(string serialNumber)
        {
            // Takes the first server whose Id equals the given serial number, so a duplicate id
            // resolves to whichever entry the set enumerates first.
            var serverInfo = serverInfosImpl.FirstOrDefault(si => si.Id == serialNumber);
            if (serverInfo is null)
            {
                // An unknown id yields a faulted task rather than a synchronous throw, so the
                // caller sees the exception only when it awaits.
                return Task.FromException<DeviceCertificate>(
                    new RemoteAccessCertificateException("Unknown id: " + serialNumber));
            }

            return Task.FromResult(new DeviceCertificate(serverInfo.CertificateFingerprint));
        }

        public void Set(TokenCredentials clientTokenCredentials, 
            X509Certificate2 clientCertificate, 
            ISet<RemoteStorageServerInfo> serverInfos)
        {
            clientCredentials = clientTokenCredentials;
            clientCertificateImpl = clientCertificate;
            this.serverInfosImpl = serverInfos;
        }

        
    }
}
