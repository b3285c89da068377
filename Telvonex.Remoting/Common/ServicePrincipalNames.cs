using System.Collections.Concurrent;
using System.Globalization;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// The service principal name (Kerberos identity) expected of the server at each address, as
    /// registered by the client before it connects.
    /// </summary>
    public static class ServicePrincipalNames
    {
        private static readonly ConcurrentDictionary<string, string> names = new ConcurrentDictionary<string, string>();

        public static void AddOrUpdate(string address, string hostname, int httpPort)
        {
            names[address] = string.Format(CultureInfo.InvariantCulture, "HTTP/{0}:{1}", hostname, httpPort);
        }

        public static bool TryGet(string address, out string servicePrincipalName) => names.TryGetValue(address, out servicePrincipalName);
    }
}
