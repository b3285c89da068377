namespace Client.Common.RemoteAccess.Private
{
    using Telvonex.Core.DependencyInjection;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using Telvonex.Web.OAuth;
    using CA.Core.RemoteAccess.RemoteStorage;
    using Telvonex.RemoteAccess.Connection;
    using Telvonex.RemoteAccess.PeerToPeer;

    /// <summary>
    /// What callers use of <see cref="AcsWebServiceCredentialsService"/>.
    /// </summary>
    public interface IAcsWebServiceCredentialsService
    {
        Task<WebServiceCredentials> GetWebServiceCredentialsAsync();

        Task<DeviceCertificate> GetDeviceCertificateAsync(string serialNumber);

        void Set(TokenCredentials clientTokenCredentials, X509Certificate2 clientCertificate, ISet<RemoteStorageServerInfo> serverInfos);
    }
}
