/*
 * WCF service contract that finds recordings for several cameras within a string time interval,
 * paged by a RangeDto window and cancellable by a token. The SequenceId of each returned
 * RecordingDto is the input that IPlaybackFacade expects.
 */
using Telvonex.PrirorioApi.Common.Range.Dtos;
using Telvonex.PrirorioApi.Video.CameraCore.Dtos;
using Telvonex.PrirorioApi.Video.Recordings.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Telvonex.PrirorioApi.Video.Recordings
{
    [ServiceContract]
    public interface IRecordingFacade
    {
        Task<GetRecordingsRspDto> GetRecordingsAsync(IEnumerable<CameraIdDto> cameraIds,
                                                     IntervalDto interval, 
                                                     RangeDto range,
                                                     System.Threading.CancellationToken ct);
    }
}
