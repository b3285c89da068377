// Stand-in for CefSharp's handler interfaces and their arguments (CefSharp.Common): request, permission,
// download and context-menu handlers; the members the client implements or calls.
namespace CefSharp
{
    using System;

    public interface IRequestHandler
    {
    }

    public interface IPermissionHandler
    {
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

        void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }

        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback : IDisposable
    {
        bool IsDisposed { get; }
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

        bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

        void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);

        bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public interface IContextMenuParams
    {
        string SelectionText { get; }
    }

    public interface IMenuModel
    {
        int Count { get; }

        CefMenuCommand GetCommandIdAt(int index);

        string GetLabelAt(int index);

        bool IsEnabledAt(int index);
    }

    public interface IRunContextMenuCallback : IDisposable
    {
        bool IsDisposed { get; }

        void Cancel();
    }

    [Flags]
    public enum CefEventFlags
    {
        None = 0
    }

    /// <summary>
    /// The command ids of Chromium's context menu (values as in CefSharp).
    /// </summary>
    public enum CefMenuCommand
    {
        NotFound = -1,
        Back = 100,
        Forward = 101,
        Reload = 102,
        ReloadNoCache = 103,
        StopLoad = 104,
        Undo = 110,
        Redo = 111,
        Cut = 112,
        Copy = 113,
        Paste = 114,
        Delete = 115,
        SelectAll = 116,
        Find = 130,
        Print = 131,
        ViewSource = 132
    }
}
