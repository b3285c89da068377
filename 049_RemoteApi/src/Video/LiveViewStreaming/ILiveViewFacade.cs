using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Video.LiveViewStreaming
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface ILiveViewFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<PreparedStreamResultDto> PrepareLiveStreamAsync(LiveViewRequestDto requestDto, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task<VideoTransformationMatrixResultDto> GetVideoTransformationMatrixAsync(ServerIdDto serverIdDto, System.Collections.Generic.IEnumerable<System.Guid> connectionPointIds, CancellationToken ct);

    /// <remarks>For internal use only. The matrix of the camera's stream at the given quality.</remarks>
    Task<VideoTransformationMatrixResultDto> GetVideoTransformationMatrixAsync(IdDto cameraId, QualityLevel qualityLevel, CancellationToken ct);

    /// <summary>Asks the server to send the live view availability of its cameras again (as events).</summary>
    Task RequestAvailabilityEventAsync(ServerIdDto serverId);

    /// <summary>
    /// Asks the server to switch on the live view of a camera whose live view is inactive (remote activation);
    /// a refusal is a RemoteActivationException.
    /// </summary>
    Task ActivateStreamAsync(WindowsClientApi.Video.Cameras.CameraIdDto cameraId);
  }
}
