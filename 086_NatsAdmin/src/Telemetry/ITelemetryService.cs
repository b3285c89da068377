/*
 * Declares telemetry operations: updating settings from a model or a single enable flag, and async
 * sends for non-fatal errors, fatal errors and events, each returning bool.
 */
using NatsAdmin.Telemetry.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NatsAdmin.Telemetry
{
    public interface ITelemetryService
    {
        void UpdateTelemetrySettings(TelemetrySettingsModel telemetrySettingsDto);
        void UpdateTelemetrySettings(bool enableTelemetry);

        /// <summary>
        /// Records a non-fatal error; the matching send method below takes no exception argument.
        /// </summary>
        void AddNonFatalErrorToTelemetry(TelemetryCategory category, Exception exception);
        Task<bool> SendNonFatalErrorTelemetryAsync(CancellationToken ct);
        Task<bool> SendFatalErrorTelemetryAsync(TelemetryCategory category, Exception exception, CancellationToken ct);
        Task<bool> SendEventTelemetryAsync(IEnumerable<TelemetryEvent> events, CancellationToken ct);
    }
}
