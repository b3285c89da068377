/*
 * Service type names that BonjourServiceParser looks for, as case-insensitive substrings, in the
 * canonical names of SRV and TXT records; each name is used by exactly one parse method.
 */
namespace Telvonex.DeviceDiscovery.Private.Protocol.Bonjour
{
    internal static class BonjourServiceNames
    {
        internal static readonly string TelvonexVideoService = "_telvonex-video._tcp";
        internal static readonly string TelvonexNvrService = "_telvonex-nvr._tcp";
        internal static readonly string VapixHttpService = "_vapix-http._tcp";
        internal static readonly string VapixHttpsService = "_vapix-https._tcp";
        internal static readonly string Http2nOs = "_2n-os-http._tcp";
        internal static readonly string Https2nOs = "_2n-os-https._tcp";
    }
}
