/*
 * Asks for an audio file to play at a target; only these two fields are required.
 */
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class PlayAnnouncementEvent
{
    public required string AudioFile { get; init; }
    public required string Target { get; init; }
    public string? UserToken { get; init; }
    /// <summary>
    /// These defaults apply when the payload leaves a field out; Repeat stays text.
    /// </summary>
    public string Priority { get; init; } = "MEDIUM";
    public string Repeat { get; init; } = "1";
    public AcsOrigin Origin { get; init; } = AcsOrigin.RuleEngine;
    public string? CustomActionId { get; init; } //internal variable
}
