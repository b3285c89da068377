/*
 * Status line constant for an HTTP 200 OK SSDP search response.
 */
namespace Telvonex.Net.Ssdp.Private.Client
{
    static class HttpStatusLines
    {
        public const string SearchResponse = "HTTP/1.1 200 OK";
    }
}
