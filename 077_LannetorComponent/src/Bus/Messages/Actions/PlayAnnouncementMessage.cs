/*
 * Carries an announcement request in which origin, announcement, priority, repeat and target are
 * required, while user token and custom action id may be null. ToString lists every field except
 * CustomActionId.
 */
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.Bus.Messages.Actions;

public class PlayAnnouncementMessage
{
    public required AcsOrigin Origin { get; init; }
    public required string Announcement { get; init; }
    public required string Priority { get; init; }
    public required string Repeat { get; init; }
    public required string Target { get; init; }
    public string? UserToken { get; init; }
    public string? CustomActionId { get; init; }

    public override string ToString()
    {
        return $"Origin: {Origin}, Announcement: {Announcement}, Priority: {Priority}, Repeat: {Repeat}, Target: {Target}, UserToken: {UserToken}";
    }
}
