/*
 * Event data that carries a read-only list of component triggers to handlers; the list is stored
 * as given.
 */
using Client.Common.Cache.ComponentTriggers.Data;

namespace Client.Common.Cache.ComponentTriggers;

public class ComponentTriggersEventArgs : EventArgs
{
    public ComponentTriggersEventArgs(IReadOnlyList<ComponentTrigger> componentTriggers)
    {
        ComponentTriggers = componentTriggers;
    }

    public IReadOnlyList<ComponentTrigger> ComponentTriggers { get; }
}
