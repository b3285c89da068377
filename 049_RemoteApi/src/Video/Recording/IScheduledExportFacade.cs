using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IScheduledExportFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<ScheduledExportConfigurationDto> GetScheduledExportConfigurationAsync(ServerIdDto serverId, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task<ScheduledExportConfigurationResultDto> UpdateScheduledExportConfigurationAsync(ServerIdDto serverId, ScheduledExportConfigurationDto scheduleDto, CancellationToken ct);
  }
}
