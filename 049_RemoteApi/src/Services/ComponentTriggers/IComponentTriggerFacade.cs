using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.ComponentTriggers.Dtos;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// The triggers (events rules can start on) that components offer, by group, texts in the language asked for.
    /// </summary>
    [ServiceContract]
    public interface IComponentTriggerFacade
    {
        Task<IReadOnlyList<ComponentTriggerGroupDto>> GetComponentTriggerGroupsAsync(ServerIdDto serverId, string languageCode, CancellationToken ct);

        Task<IReadOnlyList<ComponentTriggerDto>> GetComponentTriggersAsync(ServerIdDto serverId, string languageCode, CancellationToken ct);

        /// <summary>
        /// One group of a component's triggers; null when the server has no such group.
        /// </summary>
        Task<ComponentTriggerGroupDto> TryGetComponentTriggerGroupAsync(ServerIdDto serverId, string languageCode, string componentId, string componentTriggerGroupId, CancellationToken ct);

        /// <summary>
        /// One trigger of a component; null when the server has no such trigger.
        /// </summary>
        Task<ComponentTriggerDto> TryGetComponentTriggerAsync(ServerIdDto serverId, string languageCode, string componentId, string componentTriggerGroupId, string componentTriggerId, CancellationToken ct);
    }
}
