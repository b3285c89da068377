/*
 * Wraps calls to the web page feature client by turning a page id and its features into the
 * request objects the client takes. SetWebPageFeaturesAsync sends a whole list of features in one
 * request, while UpdateWebPageFeaturesAsync sends a single feature. Both nest the id in a
 * WebPageIdDto and pass the cancellation token through.
 */
using Lannetor.Component.Core.WebPages.Clients;
using Lannetor.Component.Core.WebPages.Dto;
using Lannetor.Component.Core.WebPages.Dto.WebPageFeature;

namespace Lannetor.Component.Core.WebPages.Services;

public class WebPageFeatureService : IWebPageFeatureService
{
    private readonly IWebPageFeatureClient webPageFeatureClient;

    public WebPageFeatureService(IWebPageFeatureClient webPageFeatureClient)
    {
        this.webPageFeatureClient = webPageFeatureClient;
    }

    public async Task SetWebPageFeaturesAsync(string webPageId, List<WebPageFeatureDto> features, CancellationToken ct)
    {
        await webPageFeatureClient.SetWebPageFeaturesAsync(new SetWebPageFeaturesRequestDto
        {
            WebPageId = new WebPageIdDto
            {
                Id = webPageId
            },
            Features = features
        }, ct);
    }

    public async Task UpdateWebPageFeaturesAsync(string webPageId, WebPageFeatureDto feature, CancellationToken ct)
    {
        await webPageFeatureClient.UpdateWebPageFeaturesAsync(new UpdateWebPageFeaturesRequestDto {
            WebPageId = new WebPageIdDto {Id = webPageId},
            Feature = feature
        }, ct);
    }

}
