using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.RuleHandling.Events;

namespace WindowsClientApi.Video.MotionDetection.Vmd2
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
