/*
 * Bus message that carries the audio session lists from before and after an update.
 */
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;

namespace Lannetor.Component.Bus.Messages.AudioSessions;

public record AudioSessionsUpdatedMessage
{
    public required List<AudioSessionDto> BeforeUpdate { get; init; }
    public required List<AudioSessionDto> AfterUpdate { get; init; }
}
