/*
 * Bus message announcing a new subscription's id and its topics.
 */
namespace Lannetor.Component.BFF.WS.Messages;

public class SubscribedMessage
{
  public required string SubscriptionId { get; init; }
  public required IList<WebSocketTopic> Topics { get; init; }
}
