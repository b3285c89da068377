// Stand-in for the vendor's relay signal channel service (can't be reached here): every request answers
// "no contact".
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.DeviceSignalChannel
{
    public class DeviceSignalChannelService : IDeviceSignalChannelService
    {
        public Task<DeviceSignalChannelInfo> GetDeviceSignalChannelAsync(DeviceSerialNumber serialNumber, X509Certificate2 clientCertificate, TokenCredentials tokenCredentials, CancellationToken ct)
        {
            return Task.FromException<DeviceSignalChannelInfo>(new NoContactWebException("The relay's signal channel service can't be reached."));
        }
    }
}
