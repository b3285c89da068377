using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.EventCategories
{
    /// <summary>
    /// The event categories of a server: named, coloured labels for recorded events, kept for a time.
    /// </summary>
    [ServiceContract]
    public interface IEventCategoryFacade
    {
        Task<IReadOnlyList<EventCategoryDto>> GetAllAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Returns the stored category with its id; keepTime and color may be null.
        /// </summary>
        Task<EventCategoryDto> CreateAsync(ServerIdDto serverId, string name, TimeSpan? keepTime, string color, CancellationToken ct);

        Task UpdateAsync(IEnumerable<EventCategoryUpdateDto> categories, CancellationToken ct);

        Task RemoveAsync(IEnumerable<EventCategoryRemoveDto> categories, CancellationToken ct);
    }
}
