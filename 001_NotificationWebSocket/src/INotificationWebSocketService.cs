using NotificationWebSocket.Dto;

namespace NotificationWebSocket;

/// <summary>
/// Service for managing the Notification WebSocket from the audio server.
/// </summary>
public interface INotificationWebSocketService
{
	/// <summary>
	/// Starts the Notification WebSocket with the audio server.
	/// </summary>
	/// <param name="configuration">WebSocket configuration.</param>
	/// <param name="ct">Cancellation.</param>
	/// <returns>Asynchronous task.</returns>
	public Task StartAsync(NotificationWebSocketConfigurationDto configuration, CancellationToken ct);

	/// <summary>
	/// Stops the Notification WebSocket with the audio server.
	/// </summary>
	/// <param name="cancellationToken">Cancellation token that triggered the operation.</param>
	/// <returns>Asynchronous task.</returns>
	public Task StopAsync(CancellationToken cancellationToken);
}
