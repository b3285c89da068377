/*
 * Wraps the list of per-camera control sets returned as one response, each an OnScreenControlsDto.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    public class GetOnScreenControlsRspDto
    {
        public GetOnScreenControlsRspDto(IList<OnScreenControlsDto> onScreenControls)
        {
            OnScreenControls = onScreenControls;
        }

        public IList<OnScreenControlsDto> OnScreenControls { get; }
    }

}
