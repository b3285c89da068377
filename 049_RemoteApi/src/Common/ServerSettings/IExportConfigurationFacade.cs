using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// The server's defaults for exports.
    /// </summary>
    [ServiceContract]
    public interface IExportConfigurationFacade
    {
        Task<ExportConfigurationSettingsDto> GetExportConfigurationSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetExportConfigurationSettingsAsync(ServerIdDto serverId, ExportConfigurationSettingsDto settings);
    }
}
