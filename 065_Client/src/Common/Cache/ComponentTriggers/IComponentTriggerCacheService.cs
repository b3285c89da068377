using Client.Common.Cache.ComponentTriggers.Data;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.ComponentTriggers
{
    /// <summary>
    /// Component triggers and trigger groups from all servers.
    /// </summary>
    public interface IComponentTriggerCacheService : IAggregatedCacheService
    {
        event EventHandler<ComponentTriggersEventArgs> ComponentTriggersChanged;

        event EventHandler<ComponentTriggerGroupsEventArgs> ComponentTriggerGroupsChanged;

        /// <summary>
        /// A null filter returns every trigger.
        /// </summary>
        IReadOnlyList<ComponentTrigger> GetComponentTriggers(Func<ComponentTrigger, bool> filter = null);

        /// <summary>
        /// A null filter returns every group.
        /// </summary>
        IReadOnlyList<ComponentTriggerGroup> GetComponentTriggerGroups(Func<ComponentTriggerGroup, bool> filter = null);
    }
}
