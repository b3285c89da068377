// Stand-in for CefSharp's browser interfaces (CefSharp.Common): IWebBrowser, IBrowser, IBrowserHost, IFrame,
// IRequest; the members the client calls.
namespace CefSharp
{
    public interface IWebBrowser
    {
        string Address { get; set; }

        bool CanGoBack { get; }

        bool CanGoForward { get; }

        IBrowser GetBrowser();
    }

    public interface IBrowser
    {
        IFrame FocusedFrame { get; }

        IBrowserHost GetHost();

        void GoBack();

        void GoForward();

        void Reload(bool ignoreCache = false);

        void StopLoad();
    }

    public interface IBrowserHost
    {
        void Print();

        void Find(int identifier, string searchText, bool forward, bool matchCase, bool findNext);
    }

    public interface IFrame
    {
        void Cut();

        void Copy();

        void Paste();

        void Delete();

        void ViewSource();

        void Undo();

        void Redo();

        void SelectAll();
    }

    public interface IRequest
    {
        string Url { get; }
    }

    /// <summary>
    /// CefSharp.WebBrowserExtensions: navigation through the browser behind a control.
    /// </summary>
    public static class WebBrowserExtensions
    {
        public static void Back(this IWebBrowser browser)
        {
            browser.GetBrowser()?.GoBack();
        }

        public static void Forward(this IWebBrowser browser)
        {
            browser.GetBrowser()?.GoForward();
        }

        public static void Reload(this IWebBrowser browser, bool ignoreCache = false)
        {
            browser.GetBrowser()?.Reload(ignoreCache);
        }
    }
}
