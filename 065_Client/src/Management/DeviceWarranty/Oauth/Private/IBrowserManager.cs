/*
 * Opens a URL in a browser and returns whether that worked; it can later finish the opened
 * browser.
 */
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Oauth.Private
{
    internal interface IBrowserManager
    {
        ReturnHtmlSettings ReturnHtmlSettings { get; }

        Task<bool> TryOpenUrlInBrowserAsync(string url);

        void FinishOpenedBrowser();
    }
}
