/*
 * Uses the same per-call scope pattern for web pages: each method creates a DI scope, resolves
 * IWebPageRepository, makes one call and disposes the scope on return. Reads return whatever the
 * repository gives, null when nothing is found. Writes expose the repository's async methods
 * synchronously.
 */
using Lannetor.Component.Core.Data.WebPages.Entities;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Core.Data.WebPages.Repository;

public class WebPageScopedRepository(IServiceProvider serviceProvider) : IWebPageScopedRepository
{
    private readonly IServiceProvider _serviceProvider = serviceProvider;

    /// <summary>
    /// Lookup by name; GetWebPageById and GetWebPageByAamKey differ only in the key passed through.
    /// </summary>
    public WebPage? GetWebPage(string webPageName)
    {
        using var scope = _serviceProvider.CreateScope();
        var webPageRepository = scope.ServiceProvider.GetRequiredService<IWebPageRepository>();
        return webPageRepository.GetWebPage(webPageName);
    }

    public WebPage? GetWebPageById(string webPageId)
    {
        using var scope = _serviceProvider.CreateScope();
        var webPageRepository = scope.ServiceProvider.GetRequiredService<IWebPageRepository>();
        return webPageRepository.GetWebPageById(webPageId);
    }

    public WebPage? GetWebPageByAamKey(string webPageAamKey)
    {
        using var scope = _serviceProvider.CreateScope();
        var webPageRepository = scope.ServiceProvider.GetRequiredService<IWebPageRepository>();
        return webPageRepository.GetWebPageByAamKey(webPageAamKey);
    }

    public List<WebPage> GetWebPages()
    {
        using var scope = _serviceProvider.CreateScope();
        var webPageRepository = scope.ServiceProvider.GetRequiredService<IWebPageRepository>();
        return webPageRepository.GetWebPages();
    }

    public bool UpdateWebPage(WebPage webPage)
    {
        using var scope = _serviceProvider.CreateScope();
        var webPageRepository = scope.ServiceProvider.GetRequiredService<IWebPageRepository>();
        // GetAwaiter().GetResult() blocks until the write finishes, so the scope stays alive for
        // the whole operation. A failure surfaces as the original exception, not wrapped in
        // AggregateException.
        return webPageRepository.UpdateWebPageAsync(webPage).GetAwaiter().GetResult();
    }

    public bool AddWebPage(WebPage webPage)
    {
        using var scope = _serviceProvider.CreateScope();
        var webPageRepository = scope.ServiceProvider.GetRequiredService<IWebPageRepository>();
        return webPageRepository.AddWebPageAsync(webPage).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Removal is by ID only; the bool is whatever the repository reports.
    /// </summary>
    public bool RemoveWebPage(string webPageId)
    {
        using var scope = _serviceProvider.CreateScope();
        var webPageRepository = scope.ServiceProvider.GetRequiredService<IWebPageRepository>();
        return webPageRepository.RemoveWebPageAsync(webPageId).GetAwaiter().GetResult();
    }
}
