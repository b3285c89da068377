// Stand-in for CefSharp.Wpf.ChromiumWebBrowser: the WPF browser control. No Chromium engine runs here, so the
// browser never gets initialized: it keeps the address and settings it is given, shows nothing, loads nothing
// and raises none of its loading events.
namespace CefSharp.Wpf
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class ChromiumWebBrowser : Control, IWebBrowser, IDisposable
    {
        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public event EventHandler<LoadErrorEventArgs> LoadError;

        public event EventHandler<StatusMessageEventArgs> StatusMessage;

        public IRequestHandler RequestHandler { get; set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        public BrowserSettings BrowserSettings { get; set; }

        public string Address { get; set; }

        public bool IsBrowserInitialized => false;

        public bool CanGoBack => false;

        public bool CanGoForward => false;

        /// <summary>
        /// Null while the browser is not initialized.
        /// </summary>
        public IBrowser GetBrowser()
        {
            return null;
        }

        public void Dispose()
        {
        }
    }
}
