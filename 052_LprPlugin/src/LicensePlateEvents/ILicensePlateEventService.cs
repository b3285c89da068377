/*
 * Declares subscribing to license plate events from device change events, and sending license
 * plate data taken from device events.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Lpr.Plugin.DeviceEvents;

namespace Lpr.Plugin.LicensePlateEvents
{
    public interface ILicensePlateEventService
    {
        Task SendLicensePlateDataAsync(IEnumerable<DeviceEvent> licensePlateData, CancellationToken ct);
        Task<bool> SubscribeToLicensePlateEventsAsync(IEnumerable<DeviceEvent> deviceChangeEvents, CancellationToken ct);
    }
}
