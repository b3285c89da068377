using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.WebPageFeatures.Dtos;
using WindowsClientApi.Services.WebPages.Dtos;

namespace WindowsClientApi.Services.WebPageFeatures
{
    /// <summary>
    /// The features (actions the client can start, in groups) that web pages offer, texts in the language asked for.
    /// </summary>
    [ServiceContract]
    public interface IWebPageFeatureFacade
    {
        /// <summary>
        /// The features of every web page of the server, by page.
        /// </summary>
        Task<IReadOnlyList<(WebPageIdDto WebPageIdDto, IReadOnlyList<WebPageFeatureDto> WebPageFeatureDtos)>> GetWebPageFeaturesAsync(ServerIdDto serverId, string languageCode, CancellationToken ct);

        Task<IReadOnlyList<WebPageFeatureDto>> GetWebPageFeaturesByWebPageIdAsync(WebPageIdDto webPageId, string languageCode, CancellationToken ct);

        /// <summary>
        /// Starts a feature of the page with the chosen parameter values (parameter id to value).
        /// </summary>
        Task TriggerWebPageFeatureEventAsync(WebPageIdDto webPageId, string webPageFeatureId, IReadOnlyDictionary<string, string> selectedParameters);
    }
}
