/*
 * Removes cookies through the global cookie manager of the embedded CefSharp browser.
 */
namespace Client.Application.ApplicationWindow.Private.Acs
{
    using CefSharp;

    public static class CefSharpHelperClass
    {
        public static void DeleteCookies()
        {
            Cef.GetGlobalCookieManager().DeleteCookies(string.Empty, string.Empty);
        }
    }
}
