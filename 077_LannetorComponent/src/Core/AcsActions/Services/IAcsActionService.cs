/*
 * Contract for synchronizing all actions, target actions against a supplied request list,
 * volume-controller actions, and removing every action.
 */
namespace Lannetor.Component.Core.AcsActions.Services;

public interface IAcsActionService
{
    Task SyncActionsAsync(CancellationToken ct);

    Task SyncTargetActionsAsync(List<Dto.AddOrUpdateActionRequestDto> existingActions, CancellationToken ct);

    Task SyncVolumeControllerActionsAsync(CancellationToken ct);

    Task RemoveAllActionsAsync(CancellationToken ct);
}
