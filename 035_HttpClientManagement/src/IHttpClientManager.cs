/*
 * Exposes a shared HttpClient and registration of credentials for addresses it calls.
 */
namespace HttpClientManagement
{
    using System.Net;
    using System.Net.Http;

    public interface IHttpClientManager
    {
        HttpClient HttpClient { get; }

        void AddCredentials(string address, Protocol protocol, PasswordEncryption passwordEncryption, NetworkCredential networkCredential);
    }
}
