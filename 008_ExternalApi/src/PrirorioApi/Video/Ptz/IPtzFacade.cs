/*
 * WCF service contract for pan, tilt and zoom control. Capabilities can be read for a range of
 * cameras or for a single camera. Every other call acts on one camera: moving it by direction,
 * zooming by steps, centering it on an image point, moving or zooming it continuously at given
 * speeds, or sending it to a named preset. The preset names come from GetPresetsAsync.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.PrirorioApi.Common.Range.Dtos;
using ExternalApi.PrirorioApi.Video.CameraCore.Dtos;
using ExternalApi.PrirorioApi.Video.Ptz.Dtos;

namespace ExternalApi.PrirorioApi.Video.Ptz
{
    [ServiceContract]
    public interface IPtzFacade
    {
        Task<GetPtzCapabilitiesRspDto> GetPtzCapabilitiesAsync(RangeDto range, CancellationToken ct);
        Task<PtzCapabilityDto> GetCameraPtzCapabilitiesAsync(CameraIdDto cameraId, CancellationToken ct);
        Task MoveAsync(CameraIdDto cameraId, DirectionDto direction, CancellationToken ct);
        Task ZoomAsync(CameraIdDto cameraId, int steps, CancellationToken ct);
        Task CenterAsync(CameraIdDto cameraId, PtzCenterCoordinatesDto coordinates, CancellationToken ct);
        Task ContinuousPanAndTiltAsync(CameraIdDto cameraId, int panSpeed, int tiltSpeed, CancellationToken ct);
        Task ContinuousZoomAsync(CameraIdDto cameraId, int speed, CancellationToken ct);
        Task GotoPresetAsync(CameraIdDto cameraId, string presetName, CancellationToken ct);
        Task<IEnumerable<string>> GetPresetsAsync(CameraIdDto cameraId, CancellationToken ct);
    }
}
