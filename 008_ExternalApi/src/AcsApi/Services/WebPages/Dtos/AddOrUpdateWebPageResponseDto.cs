using ExternalApi.AcsApi.Common;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class AddOrUpdateWebPageResponseDto
    {
        public AddOrUpdateWebPageResponseDto(WebPageIdDto webPageId, WebPageOperationDto operation)
        {
            WebPageId = webPageId;
            Operation = operation;
        }

        public WebPageIdDto WebPageId { get; }
        public WebPageOperationDto Operation { get; }
    }
}
