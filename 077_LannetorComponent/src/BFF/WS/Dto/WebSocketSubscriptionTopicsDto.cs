/*
 * Per-topic counts of active subscriptions; a subscription counts once in each topic it lists.
 */
namespace Lannetor.Component.BFF.WS.Dto;

public class WebSocketSubscriptionTopicsDto
{
  public required int ActiveBonjourSubscriptions { get; init; }
  public required int ActiveConnectionSubscriptions { get; init; }
  public required int ActiveDeviceStatusSubscriptions { get; init; }
}
