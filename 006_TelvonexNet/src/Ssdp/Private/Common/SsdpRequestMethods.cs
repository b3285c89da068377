/*
 * Request lines that open SSDP NOTIFY and M-SEARCH messages.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
    static class SsdpRequestMethods
    {
        public const string Notify = "NOTIFY * HTTP/1.1";
        public const string Search = "M-SEARCH * HTTP/1.1";
    }
}
