using Client.Common.Cache.ComponentActions.Data;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.ComponentActions
{
    /// <summary>
    /// Component actions from all servers.
    /// </summary>
    public interface IComponentActionCacheService : IAggregatedCacheService
    {
        event EventHandler<ComponentActionsEventArgs> ComponentActionsChanged;

        /// <summary>
        /// A null filter returns every action.
        /// </summary>
        IReadOnlyList<ComponentAction> GetComponentActions(Func<ComponentAction, bool> filter = null);
    }
}
