/*
 * Sets a web page's full feature list or updates it with one feature; both calls address the page
 * by id.
 */
using Lannetor.Component.Core.WebPages.Dto.WebPageFeature;

namespace Lannetor.Component.Core.WebPages.Services;

public interface IWebPageFeatureService
{
    Task SetWebPageFeaturesAsync(string webPageId, List<WebPageFeatureDto> features, CancellationToken ct);
    Task UpdateWebPageFeaturesAsync(string webPageId, WebPageFeatureDto features, CancellationToken ct);
}
