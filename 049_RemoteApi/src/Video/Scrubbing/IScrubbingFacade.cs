using System;
using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.Scrubbing
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IScrubbingFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<ScrubbingMediaFrameDto> GetFrameAsync(ServerIdDto serverId, int cameraId, int sequenceId, DateTime dateTime, bool useDeltaFrames);
  }
}
