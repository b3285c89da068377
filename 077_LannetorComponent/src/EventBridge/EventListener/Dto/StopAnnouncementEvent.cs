/*
 * Names the announcement to stop only by its custom action id.
 */
namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class StopAnnouncementEvent
{
    public required string CustomActionId { get; init; }
}
