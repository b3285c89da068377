/*
 * Forwards web page feature set and update requests to the ACS WebPageFeatureFacade endpoints as
 * POST requests, with the DTO as the body. Both methods discard the response without checking its
 * status and catch nothing, so exceptions from IAcsClient reach callers unwrapped instead of as a
 * WebPageException.
 */
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Core.WebPages.Dto;
using Lannetor.Component.Core.WebPages.Dto.WebPageFeature;

namespace Lannetor.Component.Core.WebPages.Clients;

public class WebPageFeatureClient : IWebPageFeatureClient
{
    private readonly IAcsClient _client;

    public WebPageFeatureClient(IAcsClient client)
    {
        _client = client;
    }

    public async Task SetWebPageFeaturesAsync(SetWebPageFeaturesRequestDto body, CancellationToken ct)
    {
        await _client.SendRequestAsync(
            httpMethod: HttpMethod.Post,
            requestUri: "WebPageFeatureFacade/SetWebPageFeaturesAsync",
            ct: ct,
            content: body
        );
    }

    public async Task UpdateWebPageFeaturesAsync(Lannetor.Component.Core.WebPages.Dto.UpdateWebPageFeaturesRequestDto body, CancellationToken ct)
    {
        await _client.SendRequestAsync(
            httpMethod: HttpMethod.Post,
            requestUri: "WebPageFeatureFacade/UpdateWebPageFeature",
            ct: ct,
            content: body
        );
    }
}
