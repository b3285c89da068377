/*
 * Contract for one discovery protocol: it raises DeviceDiscovered, requests announcements, and is
 * disposable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.DeviceDiscovery.Private.Protocol
{
    internal interface IDiscoveryProtocol : IDisposable
    {
        event EventHandler<DiscoveredDeviceEventArgs> DeviceDiscovered;

        Task RequestAnnouncementAsync(CancellationToken ct);
    }
}
