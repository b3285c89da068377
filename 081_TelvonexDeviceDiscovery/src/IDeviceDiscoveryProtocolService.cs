using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.DeviceDiscovery
{
    /// <summary>
    /// Service wrapping a device discovery protocol
    /// </summary>
    public interface IDeviceDiscoveryProtocolService
    {
        /// <summary>
        /// Found device event
        /// </summary>
        event EventHandler<DiscoveredDeviceEventArgs> FoundDevice;

        /// <summary>
        /// Request the service to start
        /// </summary>
        /// <param name="requestId">Client request id</param>
        void RequestStart(string requestId);

        /// <summary>
        /// Request the service to stop
        /// </summary>
        /// <param name="requestId">Client request id</param>
        void RequestStop(string requestId);

        /// <summary>
        /// Sends a device announcement request
        /// </summary>
        /// <param name="ct">Cancellation token</param>
        Task SendAnnouncementRequestAsync(CancellationToken ct);
    }
}
