/*
 * Carries a single required custom action id, the same field PlayAnnouncementMessage has.
 */
namespace Lannetor.Component.Bus.Messages.Actions;

public class StopAnnouncementMessage
{
    public required string CustomActionId { get; init; }
}
