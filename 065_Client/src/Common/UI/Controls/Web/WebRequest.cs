/*
 * Wraps a request's URI and headers and snapshots the URI's text at construction, so callers can
 * later tell whether the settable Uri was replaced. Headers are read and written through the
 * collection passed in.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Client.Common.UI.Controls.Web
{
    public class WebRequest : IWebRequest
    {
        private readonly string originalUri;
        private NameValueCollection headers;

        public WebRequest(Uri uri, NameValueCollection headerCollection)
        {
            originalUri = uri.ToString();
            Uri = uri;
            headers = headerCollection;
        }

        public Uri Uri { get; set; }

        public bool HasUriChanged
        {
            get
            {
                // Throws if Uri has been set to null.
                return originalUri != Uri.ToString();
            }
        }

        public IEnumerable Headers
        {
            get
            {
                return headers;
            }
        }

        public void AddHeader(string header, string value)
        {
            NameValueCollection headers = this.headers;
            // The indexer replaces any existing values under that name, and the collection's owner
            // sees the change.
            headers[header] = value;
            this.headers = headers;
        }

        public string GetHeader(string header)
        {
            // Returns null for an absent name; several values under one name come back joined by
            // commas.
            return headers[header];
        }
    }
}
