using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.DeviceSignalChannel
{
    /// <summary>
    /// Asks the relay for a device's signal channel; a device that has one is online.
    /// </summary>
    public interface IDeviceSignalChannelService
    {
        /// <exception cref="UnauthorizedException">The client may not reach the device.</exception>
        /// <exception cref="ServerErrorException">The device has no signal channel.</exception>
        Task<DeviceSignalChannelInfo> GetDeviceSignalChannelAsync(DeviceSerialNumber serialNumber, X509Certificate2 clientCertificate, TokenCredentials tokenCredentials, CancellationToken ct);
    }
}
