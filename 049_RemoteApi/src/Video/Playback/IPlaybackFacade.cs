using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Video.Playback
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IPlaybackFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<PreparedStreamResultDto> PreparePlaybackStreamAsync(PlaybackStreamRequestDto requestDto, CancellationToken ct);
  }
}
