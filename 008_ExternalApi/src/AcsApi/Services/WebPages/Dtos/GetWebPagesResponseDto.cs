/*
 * Exposes one range of web page results and whether it reaches the last entry.
 */
using System.Collections.Generic;
using ExternalApi.AcsApi.Common.Range.Dtos;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class GetWebPagesResponseDto
    {
        /// <summary>
        /// Reads List and ContainsLast from the range, so a null range throws
        /// NullReferenceException here.
        /// </summary>
        public GetWebPagesResponseDto(RangedEntities<WebPageDto> rangedWebPages)
        {
            WebPages = rangedWebPages.List;
            ContainsLastWebPage = rangedWebPages.ContainsLast;
        }

        public IList<WebPageDto> WebPages { get; }
        public bool ContainsLastWebPage { get; }
    }
}
