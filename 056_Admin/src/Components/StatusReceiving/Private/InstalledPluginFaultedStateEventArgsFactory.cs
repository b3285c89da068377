/*
 * Turns a plugin-faulted status event into event args only when it carries a plugin name. A null
 * or empty name returns false with null args, so the receiver raises nothing for that message.
 */
using WindowsClientApi.Admin;

namespace Admin.Components.StatusReceiving.Private
{
    internal class InstalledPluginFaultedStateEventArgsFactory : IEventArgsFactory<InstalledPluginFaultedStateEvent, InstalledPluginFaultedStateEventArgs>
    {
        public bool TryCreateEventArgs(InstalledPluginFaultedStateEvent statusEvent, out InstalledPluginFaultedStateEventArgs eventArgs)
        {
            if (string.IsNullOrEmpty(statusEvent.PluginName))
            {
                eventArgs = null;
                return false;
            }
            else
            {
                eventArgs = new InstalledPluginFaultedStateEventArgs(statusEvent.PluginName);
                return true;
            }
        }
    }
}
