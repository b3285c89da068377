/*
 * Contract for collecting filter-thread starts and exceptions per filter chain between Start and
 * Stop, and sending them as telemetry.
 */
using Telvonex.MediaStreaming;

namespace AcsCore.Telemetering;

public interface ITelemetryFilterChainCollectorService
{
    void Start();
    void Stop();
    void SendTelemetry(string sessionId);
    void CollectFilterThreadException(IFilterThread filterThread, System.Exception e);
    void CollectFilterThreadStarted(IFilterThread filterThread);
}
