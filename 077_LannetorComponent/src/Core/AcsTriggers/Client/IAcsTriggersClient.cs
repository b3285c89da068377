/*
 * Contract for trigger operations: list, add and remove the trigger group, read, add, update and
 * remove single triggers, and read or fire trigger instances. The group calls take only a token,
 * so which group they act on is not a parameter of this interface.
 */
using Lannetor.Component.Core.AcsTriggers.Dto;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Lannetor.Component.Core.AcsTriggers.Client;

public interface IAcsTriggersClient
{
    Task<IReadOnlyList<TriggerGroupV1>> GetTriggerGroupsAsync(CancellationToken ct);

    Task<bool> AddTriggerGroupAsync(CancellationToken ct);

    Task<bool> RemoveTriggerGroupAsync(CancellationToken ct);

    Task<List<AcsTriggerDto>> GetAllTriggersAsync(CancellationToken ct);

    Task<AcsTriggerDto?> GetTriggerAsync(string triggerId, CancellationToken ct);

    Task<bool> AddTriggerAsync(AcsTriggerDto trigger, CancellationToken ct);

    Task<bool> RemoveTriggerAsync(AcsTriggerDto trigger, CancellationToken ct);

    Task<bool> UpdateTriggerAsync(AcsTriggerDto trigger, CancellationToken ct);

    Task<List<BaseTriggerInstanceDto>> GetAllTriggerInstancesAsync(CancellationToken ct);

    /// <summary>
    /// Fires a whole batch with one shared activation state, so instances that need different
    /// states take separate calls.
    /// </summary>
    Task FireTriggerInstancesAsync(List<BaseTriggerInstanceDto> triggerInstances, TriggerActivationState state, CancellationToken ct);
}
