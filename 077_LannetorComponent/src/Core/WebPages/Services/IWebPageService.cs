/*
 * Declares the contract for creating, updating, removing, looking up and syncing web pages; every
 * asynchronous method that changes pages accepts a cancellation token.
 */
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;

namespace Lannetor.Component.Core.WebPages.Services;

public interface IWebPageService
{
    /// <summary>
    /// The result is nullable, so callers must handle a null page; the aamKey argument is optional.
    /// </summary>
    Task<WebPage?> AddWebPageAsync(AddWebPageRequestWrapperDto webPage, string? aamKey, CancellationToken ct);
    /// <summary>
    /// saveToDatabase defaults to true, so callers may omit it.
    /// </summary>
    Task<bool> UpdateWebPageAsync(UpdateWebPageRequestWrapperDto webPage, CancellationToken ct, bool saveToDatabase = true);
    Task<bool> RemoveWebPageAsync(string webPageId, CancellationToken ct);
    List<WebPage> GetAllWebPages();
    WebPage? GetWebPageByAamKey(string aamKey);
    WebPage? GetWebPageByName(string webPageName);
    Task SyncWebPagesAsync(CancellationToken ct);
}
