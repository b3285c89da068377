/*
 * Asynchronously produces authorization header text for a given endpoint and method.
 */
namespace Lannetor.Component.WebSockets;

public interface ILanneTorConnectHeaderScopedProvider
{
    Task<string> GetAuthorizationHeadersAsync(string endpoint,
        string method,
        CancellationToken cancellationToken);
}
