/*
 * Kinds of SSDP packet: notify, search request, search response.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
    enum SsdpPacketType
    {
        Notify,
        Search,
        SearchResponse
    }
}
