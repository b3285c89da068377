/*
 * Creates an SSDP server from a web server port, the unicast addresses to use, a search target
 * string and an XML server description.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Xml.Linq;
using JetBrains.Annotations;

namespace Telvonex.Net.Ssdp
{
    public interface ISsdpServerFactory
    {
        [NotNull]
        ISsdpServer CreateServer(
            int webServerPort,
            [NotNull] IEnumerable<UnicastIPAddressInformation> addresses,
            [NotNull] string searchTarget,
            [NotNull] XDocument serverDescription);
    }
}
