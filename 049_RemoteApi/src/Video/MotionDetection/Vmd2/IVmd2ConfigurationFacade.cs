using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using RemoteApi.Common;
using RemoteApi.Common.ServerManagement;
using RemoteApi.Services.RuleHandling.Events;

namespace RemoteApi.Video.MotionDetection.Vmd2
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IVmd2ConfigurationFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<Vmd2ConfigurationDto> GetConfigurationAsync(ServerIdDto serverIdDto, int? cameraId, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task<Vmd2ConfigurationResultDto> SetConfigurationAsync(ServerIdDto serverIdDto, int? cameraId, Vmd2ConfigurationDto vmd2ConfigurationDto, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task SubscribeToMotionDetectionAsync(ServerIdDto serverIdDto, int? cameraId, IRemoteResults<MetadataEventDto> remotePartialResult, CancellationToken ct);
  }
}
