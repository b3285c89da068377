using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using RemoteApi.Common;
using RemoteApi.Common.ServerManagement;
using RemoteApi.Streaming.MediaStreaming;

namespace RemoteApi.Video.LiveViewStreaming
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface ILiveViewFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<PreparedStreamResultDto> PrepareLiveStreamAsync(LiveViewRequestDto requestDto, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task<VideoTransformationMatrixResultDto> GetVideoTransformationMatrixAsync(ServerIdDto serverIdDto, System.Collections.Generic.IEnumerable<System.Guid> connectionPointIds, CancellationToken ct);
  }
}
