using Lannetor.Component.Core.Data.WebPages.Entities;

namespace Lannetor.Component.Core.Data.WebPages.Repository
{
    /// <summary>
    /// Web page records looked up by name, id or Aam key, listed synchronously, and changed
    /// asynchronously with bool results; removal is by name.
    /// </summary>
    public interface IWebPageRepository
    {
        WebPage? GetWebPage(string webPageName);

        WebPage? GetWebPageById(string webPageId);

        WebPage? GetWebPageByAamKey(string webPageAamKey);

        List<WebPage> GetWebPages();

        Task<bool> UpdateWebPageAsync(WebPage webPage);

        Task<bool> AddWebPageAsync(WebPage webPage);

        Task<bool> RemoveWebPageAsync(string webPageName);
    }
}
