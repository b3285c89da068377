/*
 * Contract for sending tab telemetry tagged with a parse id.
 */
using System.Threading.Tasks;

namespace Client.Common.Telemetering.Private
{
    public interface ITelemetryTabService
    {
        Task SendTabTelemetryAsync(string parsedId);
    }
}
