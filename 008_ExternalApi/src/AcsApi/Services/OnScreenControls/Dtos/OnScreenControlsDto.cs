/*
 * Pairs one camera id with the root FeatureGroupDto of its controls; both are fixed at
 * construction.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    public class OnScreenControlsDto
    {
        public OnScreenControlsDto(CameraIdDto cameraId, FeatureGroupDto controls)
        {
            CameraId = cameraId;
            Controls = controls;
        }

        public CameraIdDto CameraId { get; }
        public FeatureGroupDto Controls { get; }
    }
}
