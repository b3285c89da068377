using System.Threading.Tasks;
using Telvonex.RemoteAccess.Connection;

namespace Telvonex.RemoteAccess.PeerToPeer
{
    /// <summary>
    /// Gives a peer-to-peer connection the client's credentials and the certificate a remote server must show.
    /// </summary>
    public interface IWebServiceCredentialsService
    {
        Task<WebServiceCredentials> GetWebServiceCredentialsAsync();

        Task<DeviceCertificate> GetDeviceCertificateAsync(string serialNumber);
    }
}
