/*
 * Holds the WebPageIdDto returned after a web page is added.
 */
namespace Lannetor.Component.Core.WebPages.Dto;

public class AddWebPageResponseDto
{
    public required WebPageIdDto WebPageId { get; set; }
}
