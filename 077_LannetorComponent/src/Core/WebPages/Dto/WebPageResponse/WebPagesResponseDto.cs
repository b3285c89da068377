/*
 * Holds the web pages returned in a response, each as a WebPageDataDto.
 */
namespace Lannetor.Component.Core.WebPages.Dto.WebPageResponse;
public class WebPagesResponseDto
{
	public required IEnumerable<WebPageDataDto> WebPages { get; set; }
}
