/*
 * Manages one WebSocket notification session: StartAsync opens a socket, connects a message
 * handler, runs its receive loop in the background and subscribes to a fixed set of topics, and
 * StopAsync cancels the loop and closes and disposes the socket. Both methods take a single-slot
 * semaphore, so a start and a stop never run their socket work at the same time. A token source
 * owned by the service is linked with the caller's token, and that combined token drives the
 * handler calls, so either source can end the session. Starting again while a session exists stops
 * the old one first.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.Extensions.Logging;
using NotificationWebSocket.Client;
using NotificationWebSocket.Dto;
using Microsoft.Extensions.DependencyInjection;

namespace NotificationWebSocket;

public class NotificationWebWebSocketService : INotificationWebSocketService
{
    #region Fields
    private readonly IServiceProvider serviceProvider;
    private readonly ITelemetryService telemetryService;
    private readonly ILogger<NotificationWebWebSocketService> logger;
    /// <summary>
    /// Created with one slot, so only one StartAsync or StopAsync holds it at a time.
    /// </summary>
    private readonly SemaphoreSlim semaphore;
    /// <summary>
    /// Each start subscribes to these four topics in this order.
    /// </summary>
    private readonly List<string> subscriptionTopics;
    /// <summary>
    /// Linked to both cts and the caller's token; it is the token the handler and the receive loop
    /// observe.
    /// </summary>
    private CancellationTokenSource combinedCts;
    private CancellationTokenSource cts;
    private Task receiveTask;
    private ClientWebSocket socket;


    #endregion Fields

    #region Constructors

    public NotificationWebWebSocketService(IServiceProvider serviceProvider, ITelemetryService telemetryService, ILogger<NotificationWebWebSocketService> logger)
    {
        this.serviceProvider = serviceProvider;
        this.telemetryService = telemetryService;
        this.logger = logger;
        semaphore = new SemaphoreSlim(1, 1);
        subscriptionTopics = ["targets", "audiosessions", "audiofiles", "volumecontrollers"];
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    ///     Starts the WebSocket client.
    /// </summary>
    /// <param name="configuration">The WebSocket configuration.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task StartAsync(NotificationWebSocketConfigurationDto configuration, CancellationToken cancellationToken)
    {
        // StopAsync is awaited before the semaphore is taken here, because it waits on the same
        // single slot and would block forever otherwise. It gets CancellationToken.None so the
        // caller's token cannot cut the teardown short.
        if (cts != null)
        {
            await StopAsync(CancellationToken.None);
        }
        cts = new CancellationTokenSource();
        combinedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, cancellationToken);
        var combinedCtsToken = combinedCts.Token;
        var semaphoreHeld = false;

        try
        {
            var scope = serviceProvider.CreateScope();
            var client = scope.ServiceProvider.GetRequiredService<INotificationWebSocketClient>();
            var messageHandler = scope.ServiceProvider.GetRequiredService<IStompMessageHandler>();
            
            await semaphore.WaitAsync(combinedCtsToken);
            semaphoreHeld = true;
            // Socket creation observes only cts.Token, so the caller's token does not abort it,
            // while a StopAsync cancel does.
            socket = await client.CreateSocket(configuration.WebSocketUri, configuration.CertificateValidationEnabled, cts.Token);
            await messageHandler.ConnectAsync(socket, configuration.WebSocketUri, combinedCtsToken);

            // The receive loop runs on the thread pool alongside the subscribe calls below.
            // StopAsync later awaits this task.
            receiveTask = Task.Run(async () => { await messageHandler.ReceiveMessagesAsync(socket, combinedCtsToken); }, combinedCtsToken);

            foreach (var topic in subscriptionTopics)
            {
                await messageHandler.SubscribeAsync(socket, topic, combinedCtsToken);
            }
        }
        catch (TimeoutException)
        {
            logger.LogError("Could not establish WebSocket connection to {host}:{port} within the timeout period.", configuration.WebSocketUri.Host, configuration.WebSocketUri.Port);
            telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.Incident, TelemetryAggregationInterval.Hour,
                [new CountAggregation("Could not establish WebSocket connection within the timeout period.", 1)]));
            // The slot must be freed before StopAsync, which waits for it. Clearing the flag keeps
            // the finally block from releasing a second time.
            if (semaphoreHeld)
            {
                semaphoreHeld = false;
                semaphore.Release();
            }
            await StopAsync(CancellationToken.None);
        }
        catch (OperationCanceledException)
        {
            logger.LogInformation("Operation was canceled during StartAsync.");
            if (semaphoreHeld)
            {
                semaphoreHeld = false;
                semaphore.Release();
            }
            await StopAsync(CancellationToken.None);
        }
        finally
        {
            // Reached on success and on any exception not caught above, so the slot is never left
            // taken.
            if (semaphoreHeld)
            {
                semaphore.Release();
            }
        }
    }

    /// <summary>
    ///     Stops the WebSocket client.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task StopAsync(CancellationToken cancellationToken)
    {
        var semaphoreHeld = false;
        try
        {
            await semaphore.WaitAsync(cancellationToken);
            semaphoreHeld = true;
            
            // Cancelling cts also cancels the linked combinedCts token, which lets the receive
            // loop end before it is awaited and the source is disposed.
            cts?.Cancel();
            await (receiveTask ?? Task.CompletedTask);
            cts?.Dispose();
            cts = null;

            combinedCts?.Cancel();
            combinedCts?.Dispose();
            combinedCts = null;

            // CloseAsync is only attempted on an open socket. The socket is disposed in any other
            // state.
            if (socket != null && socket.State == WebSocketState.Open)
            {
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", cancellationToken);
            }

            socket?.Dispose();
            socket = null;
        }
        catch (Exception ex)
        {
            // Any failure in the teardown is logged and reported here and is not rethrown to the
            // caller.
            logger.LogError(ex, "An error occurred while stopping the Notification WebSocket with TELVONEX Audio Manager Pro.");
            telemetryService.SendException(TelemetryCategory.Message, ex, null);
        }
        finally
        {
            // Released only when the wait above succeeded.
            if (semaphoreHeld)
            {
                semaphore.Release();
            }
        }
    }
    #endregion Methods
}
