/*
 * Event data carrying the list of plugin actions an event reports, fixed at construction and
 * exposed read-only.
 */
namespace Client.Common.Cache.PluginActions
{
    using System;
    using System.Collections.Generic;

    using Client.Common.Cache.PluginActions.Data;

    public class PluginActionsEventArgs : EventArgs
    {
        public PluginActionsEventArgs(
            IReadOnlyList<PluginAction> pluginActions)
        {
            PluginActions = pluginActions;
        }

        public IReadOnlyList<PluginAction> PluginActions { get; }
    }
}
