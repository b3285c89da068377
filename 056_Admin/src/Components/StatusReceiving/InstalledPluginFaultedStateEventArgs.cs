/*
 * Carries the name of the plugin reported in a faulted state to the receiver's subscribers.
 */
using System;

namespace Admin.Components.StatusReceiving
{
    public class InstalledPluginFaultedStateEventArgs : EventArgs
    {
        public InstalledPluginFaultedStateEventArgs(string pluginName)
        {
            PluginName = pluginName;
        }

        public string PluginName { get; }
    }
}
