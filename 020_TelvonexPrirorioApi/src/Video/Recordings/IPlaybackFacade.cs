/*
 * WCF service contract that turns a SequenceIdDto taken from a RecordingDto into a playback stream
 * path and transport protocol; the call is cancellable.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.PrirorioApi.Video.Recordings.Dtos;

namespace Telvonex.PrirorioApi.Video.Recordings
{
    [ServiceContract]
    public interface IPlaybackFacade
    {
        Task<GetPlaybackStreamRspDto> GetPlaybackStreamAsync(SequenceIdDto sequenceId,
                                                             System.Threading.CancellationToken ct);
    }
}
