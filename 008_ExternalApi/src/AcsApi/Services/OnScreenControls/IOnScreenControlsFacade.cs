using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Services.OnScreenControls.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.OnScreenControls
{
    /// <summary>
    /// ACS external API operations related to on-screen controls.
    /// </summary>
    [ServiceContract]
    public interface IOnScreenControlsFacade
    {
        /// <summary>
        /// Returns on-screen controls (OSC) for specified cameras.
        /// For the OSC services to be accessible, then the video node must also be accessible.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.4.
        /// </remarks>
        /// <param name="cameraIds">OSC for these cameras will be returned, plus the ones with no source camera.</param>
        /// <param name="locale">
        /// The locale to use, for example "en-US", "ja-JP".
        /// The value "runtime" will use the current locale used by the GUI.
        /// </param>
        /// <returns>Response containing a model describing the current OSCs.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetOnScreenControlsRspDto> GetOnScreenControlsAsync(IReadOnlyList<CameraIdDto> cameraIds, string locale, CancellationToken ct);

        /// <summary>
        /// Returns the camera's on-screen control response to the triggered feature action.
        /// For the OSC services to be accessible, then the video node must also be accessible.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.4.
        /// </remarks>
        /// <param name="cameraId">The camera's OSC response is returned.</param>
        /// <param name="triggeredFeature">The feature action that triggered the OSC command.</param>
        /// <returns>Response containing a model describing a feature's OSC response.</returns>
        [HttpGet]
        [HttpPost]
        Task<OnScreenControlResponseDto> TriggerOnScreenControlAsync(CameraIdDto cameraId, FeatureDto triggeredFeature, CancellationToken ct);
    }
}
