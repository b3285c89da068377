using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.PluginActions
{
    /// <summary>
    /// An action of a plug-in on the server changed.
    /// </summary>
    [DataContract]
    public class PluginActionEventArgs : ServerEventArgs
    {
        public PluginActionEventArgs(string pluginId, string pluginActionId)
        {
            PluginId = pluginId;
            PluginActionId = pluginActionId;
        }

        [DataMember]
        public string PluginId { get; private set; }

        [DataMember]
        public string PluginActionId { get; private set; }
    }
}
