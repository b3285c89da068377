using System.Collections.Generic;
using System.Net;

namespace Telvonex.Net.Discovery
{
    /// <summary>
    /// What an HTTP range search probes: the address ranges, the port, the credentials and the
    /// parameters read from each device.
    /// </summary>
    public class HttpRangeSearchParameters
    {
        public HttpRangeSearchParameters(IEnumerable<IPRange> ipRanges, int httpPort, NetworkCredential credentials, IList<string> parameterNames)
        {
            IPRanges = ipRanges;
            HttpPort = httpPort;
            Credentials = credentials;
            ParameterNames = parameterNames;
        }

        public IEnumerable<IPRange> IPRanges { get; }

        public int HttpPort { get; }

        public NetworkCredential Credentials { get; }

        public IList<string> ParameterNames { get; }
    }
}
