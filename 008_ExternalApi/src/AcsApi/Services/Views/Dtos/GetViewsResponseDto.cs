/*
 * Wraps the list of ViewDto objects returned as one response, fixed at construction.
 */
using System.Collections.Generic;
using ExternalApi.AcsApi.Common.Range.Dtos;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class GetViewsResponseDto
    {
        public GetViewsResponseDto(IList<ViewDto> views)
        {
            Views = views;
        }

        public IList<ViewDto> Views { get; }
    }
}
