/*
 * WCF service contract for finding recordings from several cameras within a time interval. A
 * RangeDto selects which part of the matching recordings is returned.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.PrirorioApi.Common.Range.Dtos;
using ExternalApi.PrirorioApi.Video.CameraCore.Dtos;
using ExternalApi.PrirorioApi.Video.Recordings.Dtos;

namespace ExternalApi.PrirorioApi.Video.Recordings
{
    [ServiceContract]
    public interface IRecordingFacade
    {
        Task<GetRecordingsRspDto> GetRecordingsAsync(
            IEnumerable<CameraIdDto> cameraIds,
            IntervalDto interval,
            RangeDto range,
            CancellationToken ct);
    }
}
