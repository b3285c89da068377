/*
 * Supplies the mDNS service names for server and gateway, each full name built from its internal
 * name in the _<name>._tcp pattern.
 */
using System.Runtime.CompilerServices;

using Telvonex.Core.Text;

using CA.Core.ApplicationSettings;

namespace AcsConfig.ApplicationSettings
{
    public class AcsServerDiscoveryNames : IServerDiscoveryNames
    {
        public string MdnsServiceNameInternal => "acsp-server";

        /// <summary>
        /// The formattable string for _acsp-server._tcp is built on each read and passed to Txt.I.
        /// </summary>
        public string MdnsServiceNameFull => Txt.I(FormattableStringFactory.Create("_{0}._tcp", MdnsServiceNameInternal));

        public string MdnsGatewayServiceNameInternal => "acsp-gateway";

        public string MdnsGatewayServiceNameFull => Txt.I(FormattableStringFactory.Create("_{0}._tcp", MdnsGatewayServiceNameInternal));
    }
}
