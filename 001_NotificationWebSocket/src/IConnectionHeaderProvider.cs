namespace NotificationWebSocket;

/// <summary>
/// Provides access to the Connection Headers.
/// </summary>
public interface IConnectionHeaderProvider
{
	/// <summary>
	/// Gets the authorization header.
	/// </summary>
	/// <param name="endpoint">Target endpoint (example: "api/v1/datetime/start-date").</param>
	/// <param name="method">HTTP method (example: "GET").</param>
	/// <param name="cancellationToken">Cancellation token that triggered the operation.</param>
	/// <returns>Asynchronous task.</returns>
	Task<string> GetAuthorizationHeadersAsync(string endpoint, string method, CancellationToken cancellationToken);
}
