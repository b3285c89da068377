/*
 * WCF service contract that requests a live stream for one camera at a chosen QualityLevelDto,
 * with a boolean audio flag and a cancellation token. The reply carries a path and a transport
 * protocol rather than media data.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.PrirorioApi.Video.CameraCore.Dtos;
using Telvonex.PrirorioApi.Video.LiveView.Dtos;
using Telvonex.PrirorioApi.Video.MediaProfiles.Dtos;

namespace Telvonex.PrirorioApi.Video.LiveView
{
    [ServiceContract]
    public interface ILiveViewFacade
    {
        Task<GetLiveViewStreamRspDto> GetLiveViewStreamAsync(CameraIdDto cameraId, QualityLevelDto qualityLevel, 
                                                             bool useAudioIfAvailable, System.Threading.CancellationToken ct);
    }
}
