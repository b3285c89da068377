using System.Runtime.Serialization;

namespace WindowsClientApi.Services.PluginActions
{
    /// <summary>
    /// A plug-in's action was updated on the server.
    /// </summary>
    [DataContract]
    public class PluginActionUpdatedEventArgs : PluginActionEventArgs
    {
        public PluginActionUpdatedEventArgs(string pluginId, string pluginActionId) : base(pluginId, pluginActionId)
        {
        }
    }
}
