using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Services.ActionButton.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.ActionButton
{
    /// <summary>
    /// ACS external API operations related to action button task on a client.
    /// </summary>
    [ServiceContract]
    public interface IActionButtonFacade
    {
        /// <summary>
        /// Returns the current action buttons, including plugin-supplied buttons, for a specified cameras.
        /// For the action button services to be accessible, then the devices node must also be accessible.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.5.
        /// </remarks>
        /// <param name="cameraIds">The action buttons for these cameras will be returned, plus the ones with no source camera.</param>
        /// <returns>The action button information.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetActionButtonRspDto> GetActionButtonsAsync(IReadOnlyList<CameraIdDto> cameraIds, CancellationToken ct);

        /// <summary>
        /// Sets the current state of the action button.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.5.
        /// </remarks>
        /// <param name="buttonId">Action button identifier.</param>
        /// <param name="buttonState">Action button state to be set.</param>
        /// <param name="ct">Cancel the request.</param>
        [HttpGet]
        [HttpPost]
        Task<SetActionButtonResponseDto> SetActionButtonAsync(ActionButtonIdDto buttonId, ButtonStateDto buttonState, CancellationToken ct);
    }
}
