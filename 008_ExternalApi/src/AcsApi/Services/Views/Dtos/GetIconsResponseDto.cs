/*
 * Wraps the list of IconDto entries returned as one response.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class GetIconsResponseDto
    {
        public GetIconsResponseDto(IList<IconDto> icons)
        {
            Icons = icons;
        }
        public IList<IconDto> Icons { get; }
    }

}
