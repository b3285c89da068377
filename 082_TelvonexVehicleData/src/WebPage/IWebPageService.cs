/*
 * Adds and removes license plate web pages asynchronously, and synchronously maps a PageType to
 * its page id string.
 */
using Telvonex.Vehicle.Data.WebPage.Model;

namespace Telvonex.Vehicle.Data.WebPage;

public interface IWebPageService
{
    Task AddLicensePlateWebPagesAsync(CancellationToken ct);
    string GetWebPageId(PageType pageType);
    Task RemoveLicensePlateWebPagesAsync(CancellationToken ct);
}
