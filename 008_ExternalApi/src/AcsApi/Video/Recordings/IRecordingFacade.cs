using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using ExternalApi.AcsApi.Video.Recordings.Dtos;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Video.CameraCore.Dtos;
using System.ServiceModel;

namespace ExternalApi.AcsApi.Video.Recordings
{
    /// <summary>
    /// Queries recordings and recorded media for a set of cameras, paged by range.
    /// </summary>
    [ServiceContract]
    public interface IRecordingFacade
    {
        /// <summary>
        /// Get recording list
        /// </summary>
        /// <param name="cameraIds">Ids of the cameras to return recordings for.</param>
        /// <param name="interval">The interval of which to search for recordings for.  Please note: All RecordingIntervals valid timestamps are clobbered at 1970-01-01T00:00:00Z (86400000), and those that are outside the valid time span (1970-01-01T00:00:00Z - 2037-12-31T23:59:59.9990000Z (4325343600000))</param>
        /// <param name="range">The <see cref="RangeDto"/> that shows the name and number to point out how many recordings you want to get</param> 
        /// <param name="ct">Cancellation token for the service call</param>
        Task<GetRecordingsRspDto> GetRecordingsAsync(
            IReadOnlyList<CameraIdDto> cameraIds,
            IntervalDto interval,
            RangeDto range,
            CancellationToken ct);

        /// <summary>
        /// Get the recorded media
        /// </summary>
        /// <param name="cameraIds">Ids of the cameras to start the recordings from.</param>
        /// <param name="interval">The interval of which to search for recordings for.  Please note: All RecordingIntervals valid timestamps are clobbered at 1970-01-01T00:00:00Z (86400000), and those that are outside the valid time span (1970-01-01T00:00:00Z - 2037-12-31T23:59:59.9990000Z (4325343600000))</param>
        /// <param name="range">The <see cref="RangeDto"/> that shows the name and number to point out how many recordings you want to get</param>
        /// <param name="ct">Cancellation token for the service call</param>
        Task<GetRecordedMediaRspDto> GetRecordedMediaAsync(
            IReadOnlyList<CameraIdDto> cameraIds, 
            IntervalDto interval, 
            RangeDto range,
            CancellationToken ct);
    }
}
