// Stand-in for CefSharp.Cef (CefSharp.Common): the global state of the browser engine. No engine is started
// here, so it never counts as initialized and its cookie store starts empty.
namespace CefSharp
{
    public static class Cef
    {
        private static readonly CookieManager GlobalCookieManager = new CookieManager();

        public static bool IsInitialized { get; private set; }

        public static ICookieManager GetGlobalCookieManager()
        {
            return GlobalCookieManager;
        }
    }
}
