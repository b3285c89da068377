/*
 * Async contract for event categories on a server: load all of them, create one by name alone or
 * with a keep time and color, and update or remove several at once.
 */
using Telvonex.ClientCommunication.Servers;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Configuration.EventCategories
{
    public interface IEventCategoryService
    {
        Task<IReadOnlyList<EventCategoryViewModel>> GetAllAsync(ServerId serverId, CancellationToken ct);

        /// <summary>
        /// Takes no server id, unlike the loading and creation methods. Each optional value is
        /// paired with a hasNew flag, and color has no such flag of its own.
        /// </summary>
        Task UpdateAsync(IReadOnlyList<EventCategoryViewModel> categories, string newName, bool hasNewKeepTime, TimeSpan? newKeepTime, bool hasNewColor, string newColor, CancellationToken ct);

        Task<EventCategoryViewModel> CreateAsync(ServerId serverId, string name, CancellationToken ct);

        Task<EventCategoryViewModel> CreateAsync(ServerId serverId, string name, TimeSpan? keepTime, string color, CancellationToken ct);

        Task RemoveAsync(IReadOnlyList<EventCategoryViewModel> categories, CancellationToken ct);
    }
}
