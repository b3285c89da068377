/*
 * Bus message naming a trigger and its changed instance.
 */
namespace Lannetor.Component.Bus.Messages;

public record TriggerInstanceChangedMessage
{
    public required string TriggerId { get; init; }
    public required int TriggerInstanceId { get; init; }
}
