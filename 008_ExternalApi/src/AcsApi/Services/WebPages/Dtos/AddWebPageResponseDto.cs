/*
 * Returns only the identifier of a newly added web page.
 */
namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class AddWebPageResponseDto
    {
        public AddWebPageResponseDto(WebPageIdDto webPageId)
        {
            WebPageId = webPageId;
        }

        public WebPageIdDto WebPageId { get; }
    }
}
