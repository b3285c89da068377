using System.Globalization;
using System.Net;

namespace CA.Core.Extensions.System.Net
{
    public static class DnsEndPointExtensions
    {
        /// <summary>
        /// "host:port", the key an end point is known by (e.g. for pinned certificates).
        /// </summary>
        public static string ToAddressAndPort(this DnsEndPoint endPoint)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", endPoint.Host, endPoint.Port);
        }
    }
}
