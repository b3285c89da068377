using System.Net.WebSockets;

namespace NotificationWebSocket;

/// <summary>
/// Message handler for the Notification WebSocket communication with the audio server.
/// </summary>
public interface IStompMessageHandler
{
	/// <summary>
	/// Receives messages from the Notification WebSocket with the audio server.
	/// </summary>
	/// <param name="socket">WebSocket.</param>
	/// <param name="ct">Cancellation.</param>
	/// <returns>Asynchronous task.</returns>
	public Task ReceiveMessagesAsync(ClientWebSocket socket, CancellationToken ct);

	/// <summary>
	/// Connect to Notification WebSocket with the audio server.
	/// </summary>
	/// <param name="socket">WebSocket.</param>
	/// <param name="uri">Audio server URI</param>
	/// <param name="ct">Cancellation.</param>
	/// <returns>Asynchronous task.</returns>
	public Task ConnectAsync(ClientWebSocket socket, Uri uri, CancellationToken ct);

	/// <summary>
	/// Subscribe to specified topic in Notification WebSocket with the audio server.
	/// </summary>
	/// <param name="socket">WebSocket.</param>
	/// <param name="topic">Notification topic (example: "targets").</param>
	/// <param name="ct">Cancellation.</param>
	/// <returns>Asynchronous task.</returns>
	public Task SubscribeAsync(ClientWebSocket socket, string topic, CancellationToken ct);
}
