using Lannetor.Component.Core.WebPages.Dto;
using Lannetor.Component.Core.WebPages.Dto.WebPageFeature;

namespace Lannetor.Component.Core.WebPages.Clients;

/// <summary>
/// Client for the web page feature facade.
/// </summary>
public interface IWebPageFeatureClient
{
    /// <summary>
    /// Set webpage features in ACS. Will overwrite the webpage's features
    /// </summary>
    Task SetWebPageFeaturesAsync(SetWebPageFeaturesRequestDto body, CancellationToken ct);

    /// <summary>
    /// Set webpage features in ACS for single feature
    /// </summary>
    Task UpdateWebPageFeaturesAsync(UpdateWebPageFeaturesRequestDto body, CancellationToken ct);
}
