/*
 * Service contract that asks for the playback stream of one sequence id and returns its path and
 * protocol asynchronously.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Video.Recordings.Dtos;

namespace ExternalApi.AcsApi.Video.Recordings
{
    [ServiceContract]
    public interface IPlaybackFacade
    {
        Task<GetPlaybackStreamRspDto> GetPlaybackStreamAsync(
            SequenceIdDto sequenceId,
            CancellationToken ct);
    }
}
