namespace Telvonex.Web.Private
{
    using System;
    using System.Collections.Specialized;

    /// <summary>
    /// Reads the part after '?' (up to a '#'): name=value pairs joined by '&amp;', '+' standing for a space.
    /// </summary>
    internal class UrlService : IUrlService
    {
        public NameValueCollection ParseQueryString(string url)
        {
            var result = new NameValueCollection();
            if (string.IsNullOrEmpty(url))
            {
                return result;
            }

            var query = url;
            var queryStart = query.IndexOf('?');
            if (queryStart >= 0)
            {
                query = query.Substring(queryStart + 1);
            }
            else if (query.Contains("://"))
            {
                // An address without a query.
                return result;
            }

            var fragmentStart = query.IndexOf('#');
            if (fragmentStart >= 0)
            {
                query = query.Substring(0, fragmentStart);
            }

            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var separator = pair.IndexOf('=');
                var name = separator >= 0 ? pair.Substring(0, separator) : pair;
                var value = separator >= 0 ? pair.Substring(separator + 1) : string.Empty;
                result.Add(Unescape(name), Unescape(value));
            }

            return result;
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
