namespace Telvonex.Web
{
    using System.Collections.Specialized;

    /// <summary>
    /// Address helpers of the web views.
    /// </summary>
    public interface IUrlService
    {
        /// <summary>
        /// The query parameters of an address (or of a bare query), unescaped; a missing name reads as null.
        /// </summary>
        NameValueCollection ParseQueryString(string url);
    }
}
