/*
 * Sets a whole list of features on one web page id.
 */
namespace Lannetor.Component.Core.WebPages.Dto.WebPageFeature;
public class SetWebPageFeaturesRequestDto
{
	public required WebPageIdDto WebPageId { get; set; }

	public required List<WebPageFeatureDto> Features { get; set; }
}
