using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Telemetry
{
    public interface ITelemetryInstance
    {
        bool IsEnabled { get; }

        void Enable(bool onlyIfDisabledByOptOut = false);

        void Disable(bool onlyIfEnabledByOptIn = false);

        void Event(string category, string eventName, IDictionary<string, string> properties = null);

        void Exception(string category, Exception exception, bool isFatal, IDictionary<string, string> properties = null);

        /// <summary>
        /// An event that may skip the message limiter (limitBypass) and the feedback opt-in (feedbackBypass).
        /// </summary>
        void Event(string category, string eventName, IDictionary<string, string> properties, bool limitBypass, bool feedbackBypass);

        /// <summary>
        /// Queues the exception and flushes at once; true when it reached the outbox.
        /// </summary>
        Task<bool> ExceptionAsync(string category, Exception exception, bool isFatal, CancellationToken ct, IDictionary<string, string> properties = null, bool limitBypass = false);

        void Flush();

        Task<bool> FlushAsync(CancellationToken ct);
    }
}
