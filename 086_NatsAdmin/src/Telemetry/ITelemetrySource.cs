/*
 * Declares an async source that yields a sequence of TelemetryEvent values.
 */
using Telvonex.Telemetry;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace NatsAdmin.Telemetry
{
    public interface ITelemetrySource
    {
        Task<IEnumerable<TelemetryEvent>> GetEventsAsync(CancellationToken ct);
    }
}
