/*
 * An exception type carrying only a message and, optionally, the inner exception that caused it.
 */
using System;

namespace Client.Common.UI.Controls.Web
{
    public class WebBrowserException : Exception
    {
        public WebBrowserException(string message) : base(message) { }
        public WebBrowserException(string message, Exception innerException) : base(message, innerException) { }
    }
}
