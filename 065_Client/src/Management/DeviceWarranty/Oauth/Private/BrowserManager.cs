/*
 * Tries browser handlers in a fixed order, Chrome incognito first and the default browser second.
 * It remembers the handler that succeeded, so that handler's return-page settings and cleanup
 * apply to the current login attempt.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Oauth.Private
{
    internal class BrowserManager : IBrowserManager
    {
        private readonly List<BrowserHandlerBase> browserHandlers;

        private BrowserHandlerBase openedBrowserHandler;

        public BrowserManager()
        {
            // Order matters because the first handler that reports success is used and the rest
            // are skipped.
            this.browserHandlers = new List<BrowserHandlerBase>
            {
                new BrowserHandlerChromeIncognito(),
                new BrowserHandlerDefaultBrowser(),
            };
        }

        /// <summary>
        /// Null until a handler succeeds, and again after FinishOpenedBrowser; callers then supply
        /// default settings.
        /// </summary>
        public ReturnHtmlSettings ReturnHtmlSettings => this.openedBrowserHandler?.ReturnHtmlSettings;

        public async Task<bool> TryOpenUrlInBrowserAsync(string url)
        {
            foreach (var browserHandler in this.browserHandlers)
            {
                var success = await browserHandler.TryOpenAsync(url);
                if (success)
                {
                    this.openedBrowserHandler = browserHandler;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clearing the handler keeps a later attempt from reusing the previous attempt's handler
        /// or its tracked window.
        /// </summary>
        public void FinishOpenedBrowser()
        {
            this.openedBrowserHandler?.Finish();
            this.openedBrowserHandler = null;
        }
    }
}
