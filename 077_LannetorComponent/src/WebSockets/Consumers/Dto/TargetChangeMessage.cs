using Lannetor.Component.Core.Target.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

/// <summary>
/// Each list starts empty rather than null, so a sender may fill only the kinds of change it has.
/// </summary>
public class TargetChangeMessage
{
    /// <summary>
    /// New list
    /// </summary>
    public List<TargetDto> AddedTargets { get; init; } = [];

    /// <summary>
    /// Updated list
    /// </summary>
    public List<TargetDto> UpdatedTargets { get; init; } = [];

    /// <summary>
    /// Removed targets
    /// </summary>
    public List<TargetDto> RemovedTargets { get; init; } = [];
}
