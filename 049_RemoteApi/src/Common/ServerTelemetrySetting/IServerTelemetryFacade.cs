using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.ServerTelemetrySetting
{
    /// <summary>
    /// Reads and changes a server's telemetry settings.
    /// </summary>
    [ServiceContract]
    public interface IServerTelemetryFacade
    {
        Task<TelemetrySettingsDto> GetServerTelemetrySettingsAsync(ServerIdDto serverId, CancellationToken ct);

        Task UpdateServerTelemetrySettingsAsync(TelemetrySettingsDto settings, CancellationToken ct);

        Task<TelemetryStatusDto> GetServerTelemetryStatusAsync(ServerIdDto serverId, CancellationToken ct);

        Task UpdateServerTelemetryStatusAsync(TelemetryStatusDto status, CancellationToken ct);
    }
}
