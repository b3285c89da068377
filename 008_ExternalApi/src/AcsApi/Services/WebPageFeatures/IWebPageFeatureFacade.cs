using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Services.WebPageFeatures.Dtos;
using ExternalApi.AcsApi.Services.WebPages.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.WebPageFeatures
{
    /// <summary>
    /// Web page feature configuration facade.
    /// </summary>
    [ServiceContract]
    public interface IWebPageFeatureFacade
    {
        /// <summary>
        /// Get the features of all web pages belonging to the specified plugin.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="pluginId">The identifier of the plugin to get web page features for.</param>
        [HttpGet]
        [HttpPost]
        Task<IReadOnlyList<GetWebPageFeaturesResponseDto>> GetWebPageFeaturesAsync(string pluginId, CancellationToken ct);

        /// <summary>
        /// Get the features of the specified web page.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="webPageId">The identifier of the web page to get web page features for.</param>
        [HttpGet]
        [HttpPost]
        Task<IReadOnlyList<WebPageFeatureDto>> GetWebPageFeaturesByWebPageIdAsync(WebPageIdDto webPageId, CancellationToken ct);

        /// <summary>
        /// Sets the specified features for the specified web page.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="webPageId">The identifier of the web page to set features for.</param>
        /// <param name="features">The features to set.</param>
        [HttpPost]
        Task SetWebPageFeaturesAsync(WebPageIdDto webPageId, IReadOnlyList<WebPageFeatureDto> features, CancellationToken ct);

        /// <summary>
        /// Updates the specified web page feature.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="webPageId">The identifier of the web page.</param>
        [HttpPost]
        Task UpdateWebPageFeatureAsync(WebPageIdDto webPageId, UpdateWebPageFeatureDto feature, CancellationToken ct);

        /// <summary>
        /// Removes the specified web page features.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="webPageId">The identifier of the web page to remove features for.</param>
        [HttpPost]
        Task RemoveWebPageFeaturesAsync(WebPageIdDto webPageId, CancellationToken ct);
    }
}
