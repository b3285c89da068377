using System.Runtime.Serialization;

namespace WindowsClientApi.Services.PluginActions
{
    /// <summary>
    /// A plug-in's action was added on the server.
    /// </summary>
    [DataContract]
    public class PluginActionAddedEventArgs : PluginActionEventArgs
    {
        public PluginActionAddedEventArgs(string pluginId, string pluginActionId) : base(pluginId, pluginActionId)
        {
        }
    }
}
