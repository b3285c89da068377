/*
 * Keeps WebSocket subscriptions in memory, keyed by a generated GUID string, and pushes messages
 * to them as single UTF-8 JSON text frames. SubscribeAsync registers a socket with its topics and
 * announces it on the MassTransit bus. A message goes either to one subscription by id or to every
 * open subscription whose topics include the message's topic. Entries whose socket is no longer
 * Open are pruned only when a publish runs, and UnsubscribeAsync closes, disposes and removes a
 * single entry. Nothing here reads from the sockets.
 */
namespace Lannetor.Component.BFF.WS;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.BFF.WS.Dto;
using Lannetor.Component.BFF.WS.Messages;
using MassTransit;
using Microsoft.Extensions.Logging;

public class WebSocketSubscriptionService(
  IBus bus,
  ILogger<WebSocketSubscriptionService> logger) : IWebSocketSubscriber, IWebSocketPublisher
{
  /// <summary>
  /// A ConcurrentDictionary lets subscribe, unsubscribe and pruning change entries while a
  /// broadcast enumerates the values.
  /// </summary>
  private readonly ConcurrentDictionary<string, WebSocketSubscriptionDto> activeSubscriptions = new();

  public async Task PublishMessageAsync(string subscriptionId, WebSocketMessageModel message, CancellationToken ct = default)
  {
    if (!this.activeSubscriptions.TryGetValue(subscriptionId, out var subscription))
    {
      logger.LogError("Tried to publish a message to a non-existing subscription with id {SubscriptionId}", subscriptionId);
      return;
    }

    var socket = subscription.Socket;
    // A closed target starts a prune of all entries that are not open, and the message is dropped
    // without an error.
    if (socket.State != WebSocketState.Open)
    {
      this.RemoveClosedSubscriptions();
      return;
    }

    var messageBuffer = new ArraySegment<byte>(JsonSerializer.SerializeToUtf8Bytes(message));
    await socket.SendAsync(messageBuffer, WebSocketMessageType.Text, WebSocketMessageFlags.EndOfMessage, ct);
  }

  public async Task PublishMessageAsync(WebSocketMessageModel message, CancellationToken ct = default)
  {
    // The Open check below still filters out any socket that closes after this prune.
    this.RemoveClosedSubscriptions();

    var messageBuffer = new ArraySegment<byte>(JsonSerializer.SerializeToUtf8Bytes(message));

    var activeSubscriptionsInterested = this.activeSubscriptions.Values
      .Where(subscription => subscription.Topics.Contains(message.Topic))
      .Where(subscription => subscription.Socket.State == WebSocketState.Open);

    // The payload is serialized once and shared by all sends, which run concurrently. With no
    // interested subscriber WhenAll completes at once, and a failed send surfaces only after all
    // sends finish.
    var publishingTasks = activeSubscriptionsInterested
      .Select(subscription => subscription.Socket.SendAsync(messageBuffer, WebSocketMessageType.Text, WebSocketMessageFlags.EndOfMessage, ct).AsTask());
    await Task.WhenAll(publishingTasks);
  }

  public async Task UnsubscribeAsync(string subscriptionId)
  {
    if (!this.activeSubscriptions.TryGetValue(subscriptionId, out var subscription))
    {
      logger.LogWarning("Tried to unsubscribe from a non-existing subscription with id {SubscriptionId}", subscriptionId);
      return;
    }

    try
    {
      // A close is only attempted in states where the close handshake can still be sent. Any
      // failure is logged, and the finally disposes and removes the entry regardless.
      if (subscription.Socket.State is WebSocketState.Open or WebSocketState.CloseReceived)
      {
        await subscription.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Unsubscribing", CancellationToken.None);
      }
    }
    catch (OperationCanceledException)
    {
      logger.LogDebug("Client cancelled the request while unsubscribing from subscription {SubscriptionId}", subscriptionId);
    }
    catch (Exception e)
    {
      logger.LogWarning(e, "Error while closing WebSocket connection for subscription {SubscriptionId}", subscriptionId);
    }
    finally
    {
      subscription.Socket.Dispose();
      this.activeSubscriptions.TryRemove(subscriptionId, out var _);
    }
  }

  public async Task<string> SubscribeAsync(WebSocket socket, IList<WebSocketTopic> topics)
  {
    // Create a new WebSocketSubscription
    var subscription = new WebSocketSubscriptionDto()
    {
      SubscriptionId = Guid.NewGuid().ToString(),
      Socket = socket,
      Topics = topics,
    };

    // Add it to our list of active subscriptions
    if (!this.activeSubscriptions.TryAdd(subscription.SubscriptionId, subscription))
    {
      logger.LogWarning("Failed to add new subscription with id {SubscriptionId} to active subscriptions, because the key already exists.", subscription.SubscriptionId);
    }

    // The subscription is registered before this publish, so a consumer of SubscribedMessage can
    // already reach the id through PublishMessageAsync.
    await bus.Publish(new SubscribedMessage()
    {
      SubscriptionId = subscription.SubscriptionId,
      Topics = subscription.Topics,
    });

    return subscription.SubscriptionId;
  }

  /// <summary>
  /// The counts include entries not yet pruned; a subscription listing Bonjour and Connection adds
  /// one to each of those two counts.
  /// </summary>
  public WebSocketSubscriptionTopicsDto GetActiveSubscriptionTopics()
  {
    var allSubscriptions = this.activeSubscriptions.Values.ToList();

    return new WebSocketSubscriptionTopicsDto()
    {
      ActiveBonjourSubscriptions = allSubscriptions.Count(subscription => subscription.Topics.Contains(WebSocketTopic.Bonjour)),
      ActiveConnectionSubscriptions = allSubscriptions.Count(subscription => subscription.Topics.Contains(WebSocketTopic.Connection)),
      ActiveDeviceStatusSubscriptions = allSubscriptions.Count(subscription => subscription.Topics.Contains(WebSocketTopic.DeviceStatus)),
    };
  }

  private void RemoveClosedSubscriptions()
  {
    foreach (var sub in this.activeSubscriptions)
    {
      if (sub.Value.Socket.State != WebSocketState.Open)
      {
        this.activeSubscriptions.TryRemove(sub.Key, out var _);
      }
    }
  }
}
