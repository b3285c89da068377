/*
 * Contract for WebPage storage: lookups by name, id or AamKey give nullable results, while add,
 * update and remove report success as bool.
 */
using Lannetor.Component.Core.Data.WebPages.Entities;

namespace Lannetor.Component.Core.Data.WebPages.Repository;

public interface IWebPageScopedRepository
{
    WebPage? GetWebPage(string webPageName);
    WebPage? GetWebPageById(string webPageId);
    WebPage? GetWebPageByAamKey(string webPageAamKey);
    List<WebPage> GetWebPages();
    bool UpdateWebPage(WebPage webPage);
    bool AddWebPage(WebPage webPage);
    bool RemoveWebPage(string webPageId);
}
