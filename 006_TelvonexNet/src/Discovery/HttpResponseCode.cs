/*
 * Names three HTTP exchange outcomes: success, unauthorized, or digest unsupported.
 */
namespace Telvonex.Net.Discovery
{
    public enum HttpResponseCode
    {
        Ok,
        Unauthorized,
        DigestNotSupported
    }
}
