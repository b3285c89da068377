using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;

namespace Telvonex.Vehicle.Data.Security.AcsEndpointRegistration;

/// <summary>
/// Tells the ACS server where this component serves its licence-plate images
/// (ComponentEndpointFacade/SetEndpoints).
/// </summary>
public class EndpointRegistrationService(ITelvonexHttpClientFactory httpClientFactory, ILogger<EndpointRegistrationService> logger) : IEndpointRegistrationService
{
    public async Task<bool> EnsureImageEndpointAddedAsync()
    {
        using var content = httpClientFactory.GetStringContentData(new { ComponentId = StringConstants.ComponentId, Endpoints = new[] { StringConstants.LicensePlateImageBaseUrl } });
        var response = await httpClientFactory.PostAsync(StringConstants.ComponentEndpointUrl, content, CancellationToken.None);
        if (response == null)
        {
            logger.LogWarning("The ACS server did not take the licence-plate image endpoint.");
        }

        return response != null;
    }
}
