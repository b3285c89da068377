namespace Client.Common.UI.Controls.Web.Private.Handlers
{
    using CefSharp;

    /// <summary>
    /// What callers use of <see cref="CustomDownloadhandler"/>.
    /// </summary>
    public interface ICustomDownloadhandler : IDownloadHandler
    {
        void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

        void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }
}
