// Stand-in for CefSharp.BrowserSettings and CefSharp.CefState (CefSharp.Common): per-browser switches.
namespace CefSharp
{
    public enum CefState
    {
        Default = 0,
        Enabled,
        Disabled
    }

    public class BrowserSettings
    {
        public CefState FileAccessFromFileUrls { get; set; }

        public CefState Javascript { get; set; }

        public CefState JavascriptAccessClipboard { get; set; }

        public CefState JavascriptDomPaste { get; set; }

        public CefState UniversalAccessFromFileUrls { get; set; }

        public CefState WebGl { get; set; }

        public CefState JavascriptCloseWindows { get; set; }

        public CefState JavascriptOpenWindows { get; set; }
    }
}
