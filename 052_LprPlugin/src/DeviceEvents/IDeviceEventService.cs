/*
 * Declares opening a device events session, reported as a bool, and long-polling for device
 * events.
 */
using System.Threading;
using System.Threading.Tasks;
using Lpr.Plugin.DeviceEvents;

namespace Lpr.Plugin.DeviceEvents
{
    public interface IDeviceEventService
    {
        Task<bool> GetDeviceEventsSessionIdAsync(CancellationToken ct);
        Task GetLongPollingDeviceEventsAsync(CancellationToken ct);
    }
}
