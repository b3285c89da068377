using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Video.CameraCore.Dtos;
using ExternalApi.AcsApi.Video.Ptz.Dtos;

namespace ExternalApi.AcsApi.Video.Ptz
{
    /// <summary>
    /// Camera PTZ control. Pan, tilt and zoom speeds run from -100 to 100, and 0 is stop.
    /// </summary>
    [ServiceContract]
    public interface IPtzFacade
    {
        /// <summary>
        /// Get PTZ capabilities of a given camera.
        /// </summary>
        /// <param name="range">the range</param>
        /// <param name="ct">Cancellation token</param>
        Task<GetPtzCapabilitiesRspDto> GetPtzCapabilitiesAsync(RangeDto range, CancellationToken ct);

        /// <summary>
        /// Get PTZ capabilities of a given camera.
        /// </summary>
        /// <param name="cameraId">The camera's unique device.</param>
        /// <param name="ct">Cancellation token</param>
        Task<PtzCapabilityDto> GetCameraPtzCapabilitiesAsync(CameraIdDto cameraId, CancellationToken ct);

        /// <summary>
        /// Moves the camera towards left or right at its current pan or tilt speed.
        /// The center of the symmetrical pan tilt speed range equals a speed of zero.
        /// A greater than zero speed value moves the camera right/up and a less than zero speed value moves the camera left/down.
        /// At the center position of pan zero speed value makes the camera stop and at the center position of tilt zero speed
        /// value makes it tilt to horizontal.
        /// </summary>
        /// <param name="cameraId">The camera's unique device.</param>
        /// <param name="direction">Say the direction to which we want to move camera.</param>
        /// <param name="ct">Cancellation token</param>
        Task MoveAsync(CameraIdDto cameraId, DirectionDto direction, CancellationToken ct);

        /// <summary>
        /// Takes a number of steps and moves the zoom in either positive or negative direction towards wide or tele.
        /// </summary>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="steps">The number of steps. Positive values will zoom in and negative values will zoom out.</param>
        /// <param name="ct">Cancellation token</param>
        Task ZoomAsync(CameraIdDto cameraId, int steps, CancellationToken ct);

        /// <summary>
        /// Centers the camera on a point represented by a tuple of integers X and Y.
        /// </summary>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="coordinates">The point in the 10 000 x by 10 000 y coordinate system.</param>
        /// <param name="ct">Cancellation token</param>
        Task CenterAsync(CameraIdDto cameraId, PtzCenterCoordinatesDto coordinates, CancellationToken ct);

        /// <summary>
        /// Moves the camera right or left and up or down at the given speeds.
        /// Pan and tilt speed is given in ranges between -100 to 100 and can be set independently.
        /// The center of the symmetrical speed range equals a speed of zero.
        /// For pan a speed value greater than zero move the camera right and a speed value less than zero move the camera left.
        /// For tilt a speed value greater than zero move the camera up and a speed value less than zero move the camera down.
        /// </summary>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="panSpeed">Speed for pan. Values from -100 to 100 are allowed.</param>
        /// <param name="tiltSpeed">Speed for tilt. Values from -100 to 100 are allowed.</param>
        /// <param name="ct">Cancellation token</param>
        Task ContinuousPanAndTiltAsync(CameraIdDto cameraId, int panSpeed, int tiltSpeed, CancellationToken ct);

        /// <summary>
        /// Zoom the camera in in telephoto direction at a given speed between -100 and 100.
        /// Negative speed value zoom the camera out in wide direction.
        /// </summary>
        /// <param name="speed">Speed for zoom. Values from -100 to 100 are allowed.</param>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="ct">Cancellation token</param>
        Task ContinuousZoomAsync(CameraIdDto cameraId, int speed, CancellationToken ct);

        /// <summary>
        /// Goto a preset by using a preset name.
        /// </summary>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="presetName">Name of the preset</param>
        /// <param name="ct">Cancellation token</param>
        Task GotoPresetAsync(CameraIdDto cameraId, string presetName, CancellationToken ct);

        /// <summary>
        /// Goto a preset by using a preset token.
        /// </summary>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="presetToken">Identifier of the preset that the PTZDevice has assigned when the preset was saved</param>
        /// <param name="ct">Cancellation token</param>
        Task GotoPresetTokenAsync(CameraIdDto cameraId, string presetToken, CancellationToken ct);

        /// <summary>
        /// Goto a preset by using a preset id.
        /// </summary>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="presetId">Id of the preset</param>
        /// <param name="ct">Cancellation token</param>
        Task GotoPresetIdAsync(CameraIdDto cameraId, int presetId, CancellationToken ct);

        /// <summary>
        /// Get list of presets for a camera.
        /// </summary>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="ct">Cancellation token</param>
        Task<IReadOnlyList<string>> GetPresetsAsync(CameraIdDto cameraId, CancellationToken ct);

        /// <summary>
        /// Get list of presets for a camera.
        /// </summary>
        /// <param name="cameraId">The camera's unique device</param>
        /// <param name="ct">Cancellation token</param>
        Task<IReadOnlyList<PtzPresetDto>> GetPtzPresetsAsync(CameraIdDto cameraId, CancellationToken ct);
    }
}
