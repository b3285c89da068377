/*
 * Declares the service contract through which callers ask for a live-view stream of one camera at
 * a chosen quality and get back its path and transport protocol.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Video.CameraCore.Dtos;
using ExternalApi.AcsApi.Video.LiveView.Dtos;
using ExternalApi.AcsApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.AcsApi.Video.LiveView
{
    [ServiceContract]
    public interface ILiveViewFacade
    {
        Task<GetLiveViewStreamRspDto> GetLiveViewStreamAsync(
            CameraIdDto cameraId,
            QualityLevelDto qualityLevel,
            bool useAudioIfAvailable,
            CancellationToken ct);
    }
}
