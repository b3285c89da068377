using System;
using System.IO;
using Telvonex.Core.Logging;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;

namespace Client.Common.UI.Controls.Web.Private.Handlers
{
    /// <summary>
    /// Handles downloading starting.
    /// </summary>
    public class CustomDownloadHandler : ICustomDownloadHandler
    {
        /// <summary>
        /// Handles a download action, initiates for user to provide a file path best suitable.
        /// </summary>
        /// <param name="sender">The sender object, can be CoreWebView2.</param>
        /// <param name="args">The <see cref="CoreWebView2DownloadStartingEventArgs"/> instance containing the event data.</param>
        public void HandleDownloadStarting(object sender, CoreWebView2DownloadStartingEventArgs args)
        {
            // A sender that is not a CoreWebView2 becomes null here, so such downloads always get
            // the Save As dialog.
            if (IsInlinePdfViewerSave(sender as CoreWebView2, args))
            {
                // Hides WebView2's own download UI for the PDF viewer's save of the open document,
                // without showing the Save As dialog.
                args.Handled = true;
                return;
            }

            // Set before the dialog so WebView2's own download UI stays hidden even if the dialog
            // throws.
            args.Handled = true;

            try
            {
                // Only the proposed file name is kept, not WebView2's default folder.
                var saveFileDialog = new SaveFileDialog() { FileName = Path.GetFileName(args.ResultFilePath) };
                var result = saveFileDialog.ShowDialog(System.Windows.Application.Current.MainWindow);

                // ShowDialog returns bool?, so a null result is treated like Cancel.
                if (result == true)
                {
                    args.ResultFilePath = saveFileDialog.FileName;
                }
                else
                {
                    args.Cancel = true;
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // If the dialog can't be shown (e.g. during shutdown), we must not let the
                // exception propagate — cancel the download instead.
                Log.Warn($"Save dialog failed, cancelling download: {ex.Message}");
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Identify saves made by Chromium's PDF viewer of the PDF document currently shown:
        /// the download is a PDF whose address is the current source of the web view.
        /// Such downloads are suppressed without showing the Save As dialog.
        /// </summary>
        private static bool IsInlinePdfViewerSave(CoreWebView2? core, CoreWebView2DownloadStartingEventArgs args)
        {
            if (core is null) return false;
            // A null DownloadOperation or a non-PDF MIME type never counts as a viewer save.
            if (!string.Equals(args.DownloadOperation?.MimeType, "application/pdf", StringComparison.OrdinalIgnoreCase))
                return false;
            // The URIs must match exactly, so a different query, fragment or letter case shows the
            // dialog.
            return string.Equals(core.Source, args.DownloadOperation?.Uri, StringComparison.Ordinal);
        }
    }
}
