/*
 * Event data carrying a URL and an integer HTTP status code, both fixed at construction and
 * read-only afterwards.
 */
using System;

namespace Client.Common.UI.Controls.Web
{
    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(string url, int httpStatusCode)
        {
            this.Url = url;
            this.HttpStatusCode = httpStatusCode;
        }

        public string Url { get; }
        public int HttpStatusCode { get; }
    }
}
