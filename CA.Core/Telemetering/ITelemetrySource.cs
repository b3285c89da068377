using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Telemetering.Models;

namespace CA.Core.Telemetering
{
    /// <summary>
    /// A part of the client that hands its telemetry records to the telemetry service when asked.
    /// </summary>
    public interface ITelemetrySource
    {
        /// <summary>
        /// True when the records must be collected once more as the application closes.
        /// </summary>
        bool SendTelemetryBeforeClosing { get; }

        Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct);
    }
}
