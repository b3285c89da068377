using CefSharp;

namespace Client.Common.UI.Controls.Web.Private.Handlers
{
    /// <summary>
    /// Implementation of download handler to automatically download the files when user clicks on the link
    /// and shows a dialog box for choosing the destination.
    /// </summary>
    public class CustomDownloadhandler : ICustomDownloadhandler
    {
        /// <summary>
        /// Called before a download begins.
        /// </summary>
        /// <param name="browser">The <see cref="IBrowser"/> object providing this context.</param>
        /// <param name="downloadItem">Object providing information about the download.</param>
        /// <param name="callback">Callback interface used to asynchronously continue a download.</param>
        public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // A disposed callback cannot continue the download, so that case is skipped and the
            // download does not start.
            if (!callback.IsDisposed)
            {
                // Disposing after Continue releases the native callback; it must not be used again
                // afterwards.
                using (callback)
                {
                    // The true argument asks CefSharp to show the save dialog, with the suggested
                    // file name filled in.
                    callback.Continue(downloadItem.SuggestedFileName, true);
                }
            }
        }

        /// <summary>
        /// Called when a download's status or progress information has been updated. This may be
        /// called multiple times before and/or after OnBeforeDownload.
        /// </summary>
        /// <param name="browser">The <see cref="IBrowser"/> object providing this context.</param>
        /// <param name="downloadItem">Object providing information about the download.</param>
        /// <param name="callback">Callback interface used to control the download.
        /// The <see cref="IDownloadItemCallback.Cancel"/> method can be used to cancel the download.</param>
        public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
        }
    }
}
