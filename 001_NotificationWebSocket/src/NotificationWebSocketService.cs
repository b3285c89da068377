/*
 * Owns one notification connection at a time and keeps the socket, DI scope, receive task and
 * token sources in fields. StartAsync opens the socket, performs the STOMP handshake, starts a
 * background receive loop and subscribes to a fixed topic list. StopAsync cancels the loop, closes
 * the socket and disposes everything. A one-slot semaphore serializes both bodies, and a linked
 * token lets either StopAsync or the caller's token end every pending operation.
 */
using System.Net.WebSockets;

using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using NotificationWebSocket.Client;
using NotificationWebSocket.Dto;

namespace NotificationWebSocket;

/// <summary>
/// Handles the WebSocket connection and message handling for the audio server
/// notifications over STOMP.
/// </summary>
public class NotificationWebSocketService : INotificationWebSocketService
{
	private readonly IServiceProvider serviceProvider;
	private readonly ITelemetryService telemetryService;
	private readonly ILogger<NotificationWebSocketService> logger;
	/// <summary>
	/// One slot, so setup and teardown of the shared fields cannot interleave.
	/// </summary>
	private readonly SemaphoreSlim semaphore;

	/// <summary>
	/// Each name is sent as its own SUBSCRIBE frame after the handshake.
	/// </summary>
	private readonly List<string> subscriptionTopics =
	[
		"targets",
		"audiosessions",
		"audiofiles",
		"volumecontrollers"
	];

	/// <summary>
	/// Links cts with the StartAsync caller's token and governs the whole connection, including the
	/// receive loop after StartAsync returns.
	/// </summary>
	private CancellationTokenSource? combinedCts;

	/// <summary>
	/// Non-null while a connection is started; cancelling it ends the linked token.
	/// </summary>
	private CancellationTokenSource? cts;

	private Task? receiveTask;

	private IServiceScope? scope;

	private ClientWebSocket? socket;

	/// <summary>
	/// Initializes a new instance of the <see cref="NotificationWebSocketService" /> class.
	/// </summary>
	/// <param name="serviceProvider">Used to resolve scoped services.</param>
	/// <param name="telemetryService">Used to record diagnostics data.</param>
	/// <param name="logger">Instance of the logger for the notification WebSocket service.</param>
	public NotificationWebSocketService(
		IServiceProvider serviceProvider,
		ITelemetryService telemetryService,
		ILogger<NotificationWebSocketService> logger)
	{
		this.serviceProvider = serviceProvider;
		this.telemetryService = telemetryService;
		this.logger = logger;
		semaphore = new SemaphoreSlim(1, 1);
	}

	/// <summary>
	/// Starts the Notification WebSocket with the audio server.
	/// </summary>
	/// <param name="configuration">WebSocket configuration.</param>
	/// <param name="ct">Cancellation.</param>
	/// <returns>Asynchronous task.</returns>
	public async Task StartAsync(NotificationWebSocketConfigurationDto configuration, CancellationToken ct)
	{
		// Starting again first tears down the earlier connection.
		if (cts is not null)
		{
			await StopAsync(ct);
		}

		cts = new CancellationTokenSource();
		combinedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct);
		var combinedCtsToken = combinedCts.Token;

		bool semaphoreAcquired = false;
		try
		{
			await semaphore.WaitAsync(combinedCtsToken);
			semaphoreAcquired = true;

			scope = serviceProvider.CreateScope();
			var webSocketClient = scope.ServiceProvider.GetRequiredService<INotificationWebSocketClient>();
			var messageHandler = scope.ServiceProvider.GetRequiredService<IStompMessageHandler>();

			socket = await webSocketClient.CreateSocket(configuration.WebSocketUri, configuration.CertificateValidationEnabled, combinedCtsToken);

			await messageHandler.ConnectAsync(socket, configuration.WebSocketUri, combinedCtsToken);

			// Started only after ConnectAsync has read CONNECTED, because both read this socket
			// and a ClientWebSocket allows one pending receive at a time.
			receiveTask = Task.Run(async () => await messageHandler.ReceiveMessagesAsync(socket, combinedCtsToken));

			foreach (string topic in subscriptionTopics)
			{
				await messageHandler.SubscribeAsync(socket, topic, combinedCtsToken);
			}
		}
		catch (TimeoutException)
		{
			logger.LogError("Could not establish WebSocket connection to {host}:{port} within the timeout period.", configuration.WebSocketUri.Host, configuration.WebSocketUri.Port);
			telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.NotificationWebSocketError, TelemetryAggregationInterval.Daily, [new CountAggregation("Could not establish WebSocket connection within the timeout period.")]));
			// Released before StopAsync, which waits on the same one-slot semaphore and would
			// otherwise never get it; clearing the flag keeps the finally block from releasing
			// twice.
			if (semaphoreAcquired)
			{
				semaphore.Release();
				semaphoreAcquired = false;
			}

			await StopAsync(CancellationToken.None);
		}
		catch (OperationCanceledException)
		{
			logger.LogInformation("Operation was canceled during StartAsync.");
			if (semaphoreAcquired)
			{
				semaphore.Release();
				semaphoreAcquired = false;
			}

			await StopAsync(CancellationToken.None);
		}
		finally
		{
			// Other exceptions, such as a refused STOMP connect, propagate with the fields left
			// set, and the next StartAsync or StopAsync tears them down.
			if (semaphoreAcquired)
			{
				semaphore.Release();
			}
		}
	}

	/// <summary>
	/// Stops the Notification WebSocket with the audio server.
	/// </summary>
	/// <param name="cancellationToken">Cancellation token that triggered the operation.</param>
	/// <returns>Asynchronous task.</returns>
	public async Task StopAsync(CancellationToken cancellationToken)
	{
		bool semaphoreAcquired = false;
		try
		{
			logger.LogDebug("Stopping the notification websocket service.");
			await semaphore.WaitAsync(cancellationToken);
			semaphoreAcquired = true;
			// This also cancels the linked token, ending the receive loop and any pending receive.
			cts?.Cancel();

			// The receive loop catches its own exceptions, so this only waits for it to finish.
			await (receiveTask ?? Task.CompletedTask);

			if (socket is not null && socket.State == WebSocketState.Open)
			{
				await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", cancellationToken);
			}
		}
		catch (OperationCanceledException) when (semaphoreAcquired)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, "An error occurred while stopping the Notification WebSocket with Sonoria Hub.");
			telemetryService.SendException(TelemetryCategory.NotificationWebSocket, exception);
		}
		finally
		{
			// Only the lock holder clears the fields; the lock is released last, so a waiting
			// StartAsync finds them empty.
			if (semaphoreAcquired)
			{
				receiveTask = null;

				cts?.Dispose();
				cts = null;

				combinedCts?.Cancel();
				combinedCts?.Dispose();
				combinedCts = null;

				socket?.Dispose();
				socket = null;

				scope?.Dispose();
				scope = null;
				semaphore.Release();
			}
		}
	}
}
