/*
 * WCF service contract that turns a recording's SequenceIdDto into a playback stream path and
 * transport protocol.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.PrirorioApi.Video.Recordings.Dtos;

namespace ExternalApi.PrirorioApi.Video.Recordings
{
    [ServiceContract]
    public interface IPlaybackFacade
    {
        Task<GetPlaybackStreamRspDto> GetPlaybackStreamAsync(SequenceIdDto sequenceId, CancellationToken ct);
    }
}
