/*
 * Pairs one web page id with a single WebPageFeatureDto to update on that page.
 */
using Lannetor.Component.Core.WebPages.Dto.WebPageFeature;

namespace Lannetor.Component.Core.WebPages.Dto;
public class UpdateWebPageFeaturesRequestDto
{
    public required WebPageIdDto WebPageId { get; set; }

    public required WebPageFeatureDto Feature { get; set; }
}
