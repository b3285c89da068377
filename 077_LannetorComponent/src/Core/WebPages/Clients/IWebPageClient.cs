using Lannetor.Component.Core.WebPages.Dto;
using Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.RemoveWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.WebPageResponse;

namespace Lannetor.Component.Core.WebPages.Clients;

/// <summary>
/// Client for the server's web page facade, which publishes the component's pages.
/// </summary>
public interface IWebPageClient
{
    /// <summary>
    /// Add the Component's webpage to the server. Will add if not exists. If WebPage is not supplied as <code>Name</code> in the body, the default webpage name will be used.
    /// </summary> 
    Task<AddWebPageResponseDto?> AddWebPageAsync(AddWebPageRequestWrapperDto webPage, CancellationToken ct);

    /// <summary>
    /// Get a list of all webpages on the server.
    /// </summary> 
    Task<WebPagesResponseDto?> GetWebPagesAsync(CancellationToken ct);

    /// <summary>
    /// Remove a webpage in the server. If webPage name is not supplied in the body, the default webpage name will be removed.
    /// </summary> 
    Task<bool> RemoveWebPage(RemoveWebPageRequestWrapperDto webPage, CancellationToken ct);

    /// <summary>
    /// Update the webpage in the server. Will add if webpage does not exist
    /// </summary> 
    Task<bool> UpdateWebPageAsync(UpdateWebPageRequestWrapperDto webPage, CancellationToken ct);

    /// <summary>
    /// Update a webpage's URI in the server. Will add if webpage does not exist
    /// </summary> 
    Task<bool> UpdateWebPageAsync(UpdateWebPageUriRequestWrapperDto webPage, CancellationToken ct);
}
