/*
 * One subscriber: its generated id, its socket, and the topics it receives messages for.
 */
namespace Lannetor.Component.BFF.WS.Dto;

using System.Net.WebSockets;

public class WebSocketSubscriptionDto
{
  public required string SubscriptionId { get; init; }

  public required WebSocket Socket { get; init; }

  public required IList<WebSocketTopic> Topics { get; init; }
}
