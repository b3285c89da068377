using System;
using System.Collections.Generic;
using WindowsClientApi.Services.EventCategories;

namespace Client.Common.Cache.EventCategory
{
    /// <summary>
    /// Event categories from all servers.
    /// </summary>
    public interface IEventCategoryCacheService : IAggregatedCacheService
    {
        /// <summary>
        /// Raised after the categories have changed.
        /// </summary>
        event EventHandler<EventCategoryEventArgs> EventCategoriesChanged;

        /// <summary>
        /// The current event categories.
        /// </summary>
        IEnumerable<EventCategoryDto> EventCategories { get; }
    }
}
