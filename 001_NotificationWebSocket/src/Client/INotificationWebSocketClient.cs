/*
 * Declares the factory that opens an authenticated, connected ClientWebSocket; the service
 * resolves it for each connection and hands the socket to the STOMP handler.
 */
using System.Net.WebSockets;

namespace NotificationWebSocket.Client;

public interface INotificationWebSocketClient
{
	/// <summary>
	/// Creates a client WebSocket.
	/// </summary>
	/// <param name="uri">WebSocket URI</param>
	/// <param name="validateCertificate">Specify true to validate the remote HTTP server's certificate, false otherwise.</param>
	/// <param name="ct">Cancellation token that triggered the operation.</param>
	/// <returns>Asynchronous task.</returns>
	Task<ClientWebSocket> CreateSocket(Uri uri, bool validateCertificate, CancellationToken ct);
}
