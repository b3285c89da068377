/*
 * Reads and writes the web page rows, looking single pages up by Name, Id or AamKey and returning
 * the first untracked match or null. Writes hold a static semaphore shared by all instances of
 * this class, release it in a finally, and return the bool from TrySaveChanges, which saves
 * synchronously even inside the async methods.
 */
using System.Diagnostics.CodeAnalysis;
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Telemetry;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Data.WebPages.Repository;

[ExcludeFromCodeCoverage]
public class WebPageRepository(
    ComponentDatabaseContext context,
    ILogger<WebPageRepository> logger,
    ITelemetryService telemetryService
) : IWebPageRepository
{
    private readonly ComponentDatabaseContext _dbContext = context;
    private readonly ILogger<WebPageRepository> _logger = logger;
    private readonly ITelemetryService _telemetryService = telemetryService;
    private static readonly SemaphoreSlim DbAccessSemaphore = new(1, 1);

    public WebPage? GetWebPage(string webPageName)
    {
        DbAccessSemaphore.Wait();
        try
        {
            return _dbContext.WebPage
                .AsNoTracking()
                .FirstOrDefault(webPage => webPage.Name.Equals(webPageName));
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public WebPage? GetWebPageById(string webPageId)
    {
        DbAccessSemaphore.Wait();
        try
        {
            return _dbContext.WebPage
                .AsNoTracking()
                .FirstOrDefault(webPage => webPage.Id.Equals(webPageId));
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public WebPage? GetWebPageByAamKey(string webPageAamKey)
    {
        DbAccessSemaphore.Wait();
        try
        {
            return _dbContext.WebPage
                .AsNoTracking()
                .FirstOrDefault(webPage => webPage.AamKey.Equals(webPageAamKey));
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    /// <summary>
    /// Returns every row untracked; an empty table gives an empty list.
    /// </summary>
    public List<WebPage> GetWebPages()
    {
        return _dbContext.WebPage
            .AsNoTracking()
            .ToList();
    }

    public async Task<bool> UpdateWebPageAsync(WebPage webPage)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            // Update attaches the given object and marks all its columns modified; if no row has
            // its key, EF Core raises DbUpdateConcurrencyException, a kind of DbUpdateException,
            // so the result is false.
            _dbContext.WebPage.Update(webPage);
            return TrySaveChanges();
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<bool> AddWebPageAsync(WebPage webPage)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            // The context-level Add picks the entity set from the object's type; a key that
            // already exists in the table fails the save and gives false.
            _dbContext.Add(webPage);
            return TrySaveChanges();
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<bool> RemoveWebPageAsync(string webPageId)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            var webPage = _dbContext.WebPage.FirstOrDefault(webPage => webPage.Id.Equals(webPageId));
            // A missing page is logged and returns false; the finally still releases the
            // semaphore.
            if (webPage == null)
            {
                _logger.LogError("Failed to remove webpage with id {webPageId} because it was not found.", webPageId);
                return false;
            }

            _dbContext.WebPage.Remove(webPage);
            return TrySaveChanges();
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    /// <summary>
    /// Only DbUpdateException is turned into false, after telemetry and logging; other exceptions
    /// reach the caller, whose finally releases the semaphore.
    /// </summary>
    private bool TrySaveChanges()
    {
        try
        {
            _dbContext.SaveChanges();
        }
        catch (DbUpdateException exception)
        {
            _telemetryService.SendException(TelemetryCategory.Hosting, exception);
            _logger.LogError(exception, "Failed to save changes");
            return false;
        }

        return true;
    }
}
