using System.Runtime.CompilerServices;

using Telvonex.Core.Text;

using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings
{
    /// <summary>
    /// The ACM counterpart of AcsConfig's AcsServerDiscoveryNames: the service type the ACM client looks
    /// for servers under by mDNS/DNS-SD.
    /// </summary>
    public class AcmServerDiscoveryNames : IServerDiscoveryNames
    {
        public string MdnsServiceNameInternal => "acm-server";

        /// <summary>
        /// This gives "_acm-server._tcp".
        /// </summary>
        public string MdnsServiceNameFull => Txt.I(FormattableStringFactory.Create("_{0}._tcp", MdnsServiceNameInternal));
    }
}
