using System.Runtime.Serialization;

namespace WindowsClientApi.Services.PluginActions
{
    /// <summary>
    /// A plug-in's action was removed on the server.
    /// </summary>
    [DataContract]
    public class PluginActionRemovedEventArgs : PluginActionEventArgs
    {
        public PluginActionRemovedEventArgs(string pluginId, string pluginActionId) : base(pluginId, pluginActionId)
        {
        }
    }
}
