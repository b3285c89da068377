/*
 * Async operations that add the embedded and settings web pages, and remove non-settings pages.
 */
namespace Lannetor.Component.Core.WebPages.Services;

public interface IComponentWebPageService
{
    Task AddEmbeddedWebpageAsync(CancellationToken ct);
    Task AddSettingsWebPageAsync(CancellationToken ct);
    Task RemoveNonSettingsWebPagesAsync(CancellationToken ct);
}
