/*
 * Speaks the client side of STOMP over an open WebSocket. ConnectAsync sends CONNECT and waits up
 * to ten seconds for CONNECTED, SubscribeAsync sends SUBSCRIBE frames, and ReceiveMessagesAsync
 * reads whole frames in a loop and dispatches on the command. MESSAGE frames become a
 * NotificationMessage of headers and JSON-RPC body, which is published on the bus. ERROR and
 * unknown frames are only logged or counted.
 */
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

using MassTransit;

using Microsoft.Extensions.Logging;

using NotificationWebSocket.Message;
using NotificationWebSocket.Model.JsonRpc;

namespace NotificationWebSocket;

/// <summary>
/// Message handler for the audio server Notification WebSocket.
/// </summary>
public class StompMessageHandler : IStompMessageHandler
{
	private readonly ITelemetryService telemetryService;
	private readonly IBus bus;
	private readonly ILogger<StompMessageHandler> logger;

	/// <summary>
	/// Initializes a new instance of the <see cref="StompMessageHandler" /> class.
	/// </summary>
	/// <param name="telemetryService">Used to record diagnostics data.</param>
	/// <param name="bus">Used for interact with the message bus.</param>
	/// <param name="logger">Instance of the logger for the STOMP message handler.</param>
	public StompMessageHandler(
		ITelemetryService telemetryService,
		IBus bus,
		ILogger<StompMessageHandler> logger
	)
	{
		this.telemetryService = telemetryService;
		this.bus = bus;
		this.logger = logger;
	}

	/// <inheritdoc/>
	public async Task ReceiveMessagesAsync(ClientWebSocket socket, CancellationToken ct)
	{
		try
		{
			while (socket.State == WebSocketState.Open && !ct.IsCancellationRequested)
			{
				string message = await ReceiveMessageAsync(socket, ct);
				// Empty means a Close frame was answered; a zero-length text frame ends the loop
				// the same way.
				if (string.IsNullOrEmpty(message))
				{
					return;
				}

				logger.LogDebug(message);
				if (message.StartsWith("MESSAGE"))
				{
					// If the Message is of type STOMP MESSAGE, send it to the message handler
					await HandleMessage(message, ct);
				}
				else if (message.StartsWith("ERROR"))
				{
					// Handle error messages
					logger.LogError(message);
				}
				else
				{
					logger.LogWarning("Unhandled message type: {Message}", message);
					// The counted text includes the whole frame, so distinct frames are counted
					// separately.
					telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.NotificationWebSocketError, TelemetryAggregationInterval.Hourly, [new CountAggregation("Unhandled STOMP message of type: " + message)]));
				}
			}
		}
		catch (WebSocketException exception) when (exception.Message == "The remote party closed the WebSocket connection without completing the close handshake.")
		{
			logger.LogDebug("Notification WebSocket closed by remote party");
		}
		catch (OperationCanceledException)
		{
			// Task was cancelled, exit the loop gracefully
			logger.LogDebug("Receive message task cancelled by token");
		}
		catch (Exception exception)
		{
			logger.LogError(exception, "Unexpected error");
			telemetryService.SendException(TelemetryCategory.NotificationWebSocketMessageHandling, exception);
		}
	}

	/// <inheritdoc/>
	public async Task ConnectAsync(ClientWebSocket socket, Uri uri, CancellationToken ct)
	{
		byte[] connectFrame = new ConnectionMessage(uri).ToByteArray();
		await socket.SendAsync(connectFrame, WebSocketMessageType.Text, true, ct);
		logger.LogInformation("Connect message sent");

		var connectedMessage = ReceiveMessageAsync(socket, ct);

		// Wait up to 10 seconds
		var delayTask = Task.Delay(TimeSpan.FromSeconds(10), ct);
		// Cancelling ct also completes delayTask, so a cancellation during this wait can surface
		// as TimeoutException.
		if (await Task.WhenAny(connectedMessage, delayTask) == delayTask)
		{
			logger.LogError("Did not receive CONNECTED message in time");
			throw new TimeoutException("Did not receive CONNECTED message in time");
		}

		// The receive has finished, so Result does not block; a failed receive rethrows here
		// wrapped in AggregateException.
		if (connectedMessage.Result.StartsWith("CONNECTED"))
		{
			logger.LogInformation("Connected successfully");
		}
		else
		{
			logger.LogError("Failed to connect: {Message}", connectedMessage.Result);
			// Any other reply fails the connect, for example an ERROR frame or the empty string
			// returned after a Close.
			throw new Exception($"Failed to connect: {connectedMessage.Result}");
		}
	}

	/// <inheritdoc/>
	public async Task SubscribeAsync(ClientWebSocket socket, string topic, CancellationToken ct)
	{
		byte[] subscribeFrame = new SubscriptionMessage(topic).ToByteArray();
		await socket.SendAsync(subscribeFrame, WebSocketMessageType.Text, true, ct);
		logger.LogInformation("Subscribe message sent to {Destination}", topic);
	}

	private async Task<string> ReceiveMessageAsync(ClientWebSocket socket, CancellationToken ct)
	{
		// Buffer size can be adjusted as needed
		byte[] buffer = new byte[4096];
		using var stream = new MemoryStream();
		bool endOfMessage;

		// Reads at most 4096 bytes at a time until EndOfMessage, so a 10,000-byte frame takes at
		// least three reads, appended in order.
		do
		{
			var result = await socket.ReceiveAsync(buffer, ct);
			if (result.MessageType == WebSocketMessageType.Close)
			{
				// Answers the server's Close to finish the handshake, then signals it to the
				// caller with an empty string.
				await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", ct);
				return string.Empty;
			}

			stream.Write(buffer, 0, result.Count);
			endOfMessage = result.EndOfMessage;
		}
		while (!endOfMessage);

		// Decoding once after all reads keeps intact a multi-byte UTF-8 character that is split
		// across reads.
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	private async Task HandleMessage(string message, CancellationToken ct)
	{
		try
		{
			// A frame is a command and header lines, a blank line, then the body ending in NUL.
			// Without a blank line parts[1] does not exist, and the frame is reported as
			// malformed.
			string[] parts = message.Split("\n\n", StringSplitOptions.None);
			// The command line, for example MESSAGE, has no colon and becomes a key with an empty
			// value.
			string[] headers = parts[0].Split('\n');
			string payload = parts[1].TrimEnd('\0');

			// Convert headers into a dictionary for easier access
			var headerValues = new NotificationMessage
			{
				Headers = headers.Select(header => header.Split(":")).ToDictionary(
					headersKeyValuePair => headersKeyValuePair[0], // Key
					headersKeyValuePair => headersKeyValuePair.Length > 1 ? headersKeyValuePair[1] : string.Empty // Value
				),
				Payload = JsonSerializer.Deserialize<StompPayload>(payload) ?? throw new JsonException()
			};

			await bus.Publish(headerValues, ct);
		}
		catch (OperationCanceledException)
		{
			logger.LogDebug("Receive message task cancelled by token");
		}
		catch (Exception exception) when (exception is JsonException or IndexOutOfRangeException)
		{
			logger.LogWarning(exception, "Malformed STOMP message: {Message}", message);
			telemetryService.SendException(TelemetryCategory.NotificationWebSocketMessageHandling, exception);
		}
	}
}
