/*
 * Opens a TLS WebSocket to the fixed notifications path on the host and port of a given URI. It
 * first fetches an Authorization header for that path and GET, then completes the handshake
 * through an HttpClient whose handler carries the TLS settings. The returned socket is already
 * connected, and the STOMP handshake is left to the caller.
 */
using System.Net;
using System.Net.WebSockets;
using System.Security.Authentication;

using Lannetor.Component.Telemetry;

using Microsoft.Extensions.Logging;

namespace NotificationWebSocket.Client;

/// <summary>
/// Implements a Websocket Client for the audio server Notification WebSocket.
/// </summary>
public class NotificationWebSocketClient : INotificationWebSocketClient
{
	private const string NotificationsEndpoint = "api/v1.1/notifications";

	private readonly IConnectionHeaderProvider connectionHeaderProvider;

	public NotificationWebSocketClient(
		IConnectionHeaderProvider connectionHeaderProvider
	)
	{
		this.connectionHeaderProvider = connectionHeaderProvider;
	}

	/// <inheritdoc/>
	public async Task<ClientWebSocket> CreateSocket(Uri uri, bool validateCertificate, CancellationToken ct)
	{
		var handler = new HttpClientHandler
		{
			SslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13,
		};

		if (!validateCertificate)
		{
			// With validation turned off, every server certificate is accepted.
			handler.ServerCertificateCustomValidationCallback =
				(_,_,_,_) => true;
		}

		var httpClient = new HttpClient(handler);
		string? authorizationHeader = await connectionHeaderProvider.GetAuthorizationHeadersAsync(NotificationsEndpoint, HttpMethod.Get.ToString(), ct);

		var socket = new ClientWebSocket();

		// Microsoft's default value is 2 minutes, however this causes websocket handshake failures.
		socket.Options.KeepAliveInterval = TimeSpan.Zero;

		// Add the authorization header to the websocket request header.
		socket.Options.SetRequestHeader("Authorization", authorizationHeader);

		var serverUri = new Uri($"wss://{uri.Host}:{uri.Port}/{NotificationsEndpoint}");
		await socket.ConnectAsync(serverUri, httpClient, ct);

		return socket;
	}
}
