/*
 * Names the web page to remove by its WebPageIdDto.
 */
namespace Lannetor.Component.Core.WebPages.Dto.RemoveWebPageRequest;
public class RemoveWebPageRequestDataDto
{
    public required WebPageIdDto WebPageId { get; set; }
}
