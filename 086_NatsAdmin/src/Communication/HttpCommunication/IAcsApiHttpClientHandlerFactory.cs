/*
 * Declares a factory contract returning an HttpClientHandler for Acs API calls.
 */
using System.Net.Http;

namespace NatsAdmin.Communication.HttpCommunication
{
    public interface IAcsApiHttpClientHandlerFactory
    {
        HttpClientHandler GetClientHandler();
    }
}
