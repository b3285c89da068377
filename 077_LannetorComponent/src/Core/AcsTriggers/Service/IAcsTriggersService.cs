/*
 * Service contract over triggers: asynchronous sync and removal of all triggers, synchronous
 * getters for instances, and firing a batch of instances with one state.
 */
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Triggers;

namespace Lannetor.Component.Core.AcsTriggers.Service;

public interface IAcsTriggersService
{
    Task SyncTriggersAsync(CancellationToken ct);

    Task RemoveAllTriggersAsync(CancellationToken ct);

    /// <summary>
    /// The general getters return base-typed instances, while the four getters below return the
    /// concrete instance DTO types directly.
    /// </summary>
    List<BaseTriggerInstanceDto> GetAllTriggerInstances();

    List<BaseTriggerInstanceDto> GetActiveTriggerInstances(TriggerType triggerType);

    List<TargetStateTriggerInstanceDto> GetAllTargetStateTriggerInstances();

    List<VolumeChangeTriggerInstanceDto> GetAllVolumeChangeTriggerInstances();

    List<TargetPlaybackStateTriggerInstanceDto> GetAllTargetPlaybackStateTriggerInstances();

    List<TargetConnectionTriggerInstanceDto> GetAllTargetConnectionTriggerInstances();

    Task FireTriggerInstancesAsync(List<BaseTriggerInstanceDto> triggerInstances, TriggerActivationState state, CancellationToken ct);
}
