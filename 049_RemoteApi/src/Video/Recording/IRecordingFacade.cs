using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IRecordingFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task SearchRecordingsAsync(IReadOnlyList<RecordingSearchCriteriaDto> recordingSearchCriterias, IRemoteResults<RecordingSearchResultDto> recordingPartialResult, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task<IEnumerable<RecordingDto>> GetRecordingsAsync(ServerIdDto serverIdDto, IList<int> sequenceIds);
  }
}
