/*
 * Event data that hands handlers a read-only list of component actions, stored exactly as passed
 * to the constructor.
 */
using Client.Common.Cache.ComponentActions.Data;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.ComponentActions;

public class ComponentActionsEventArgs : EventArgs
{
    public ComponentActionsEventArgs(IReadOnlyList<ComponentAction> componentActions)
    {
        ComponentActions = componentActions;
    }
    public IReadOnlyList<ComponentAction> ComponentActions { get; }
}
