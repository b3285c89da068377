/*
 * WCF service contract that gets a live stream for one camera at a chosen quality level,
 * optionally with audio. It returns the stream's path and transport protocol.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.PrirorioApi.Video.CameraCore.Dtos;
using ExternalApi.PrirorioApi.Video.LiveView.Dtos;
using ExternalApi.PrirorioApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.PrirorioApi.Video.LiveView
{
    [ServiceContract]
    public interface ILiveViewFacade
    {
        Task<GetLiveViewStreamRspDto> GetLiveViewStreamAsync(CameraIdDto cameraId, QualityLevelDto qualityLevel, bool useAudioIfAvailable, CancellationToken ct);
    }
}
