/*
 * Reads one or all targets and sets a target's enabled flag by id, reporting a bool.
 */
using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.Core.Target.Client;

public interface ITargetClient
{
    Task<bool> UpdateTargetAsync(string targetId, bool enabled, CancellationToken ct);

    Task<TargetDto?> GetTargetAsync(string targetId, CancellationToken ct);

    Task<List<TargetDto>> GetAllTargetsAsync(CancellationToken ct);
}
