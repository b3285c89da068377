/*
 * Event data that carries a read-only list of component trigger groups to handlers; the list is
 * stored as given.
 */
using Client.Common.Cache.ComponentTriggers.Data;

namespace Client.Common.Cache.ComponentTriggers;

public class ComponentTriggerGroupsEventArgs : EventArgs
{
    public ComponentTriggerGroupsEventArgs(IReadOnlyList<ComponentTriggerGroup> componentTriggerGroups)
    {
        ComponentTriggerGroups = componentTriggerGroups;
    }

    public IReadOnlyList<ComponentTriggerGroup> ComponentTriggerGroups { get; }
}
