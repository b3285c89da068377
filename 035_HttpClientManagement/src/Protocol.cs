/*
 * Selects the URI prefix AddCredentials prepends: Http gives http, otherwise https.
 */
namespace HttpClientManagement
{
    public enum Protocol
    {
        Http,
        Https,
    }
}
