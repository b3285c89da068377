// Stand-in for CefSharp.ICookieManager and its implementation (CefSharp.Common): a cookie store in memory,
// keyed by url and name.
namespace CefSharp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public interface ICookieManager
    {
        bool DeleteCookies(string url = null, string name = null);

        Task<int> DeleteCookiesAsync(string url = null, string name = null);
    }

    internal class CookieManager : ICookieManager
    {
        private readonly List<Tuple<string, string>> cookies = new List<Tuple<string, string>>();

        public bool DeleteCookies(string url = null, string name = null)
        {
            Delete(url, name);
            return true;
        }

        public Task<int> DeleteCookiesAsync(string url = null, string name = null)
        {
            return Task.FromResult(Delete(url, name));
        }

        /// <summary>
        /// An empty url or name matches every cookie, as in CefSharp.
        /// </summary>
        private int Delete(string url, string name)
        {
            lock (cookies)
            {
                return cookies.RemoveAll(c => (string.IsNullOrEmpty(url) || c.Item1 == url) && (string.IsNullOrEmpty(name) || c.Item2 == name));
            }
        }
    }
}
