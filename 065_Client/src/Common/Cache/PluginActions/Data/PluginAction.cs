using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.PluginActions.Dtos;

namespace Client.Common.Cache.PluginActions.Data
{
    /// <summary>
    /// Represents a plugin action.
    /// <remarks>Not thread safe to modify</remarks>
    /// </summary >
    public class PluginAction : DatabaseModel
    {
        public PluginAction(ServerId serverId, string pluginId, string pluginActionId, string helpTopicId, string groupName, string groupDescription, PluginActionGroupStatus pluginActionGroupStatus, string name, IReadOnlyList<PluginActionParameter> parameters)
            : base(null, null, serverId)
        {
            this.PluginId = pluginId;
            this.PluginActionId = pluginActionId;
            this.HelpTopicId = helpTopicId;
            this.GroupName = groupName;
            this.GroupDescription = groupDescription;
            this.PluginActionGroupStatus = pluginActionGroupStatus;
            this.Name = name;
            this.Parameters = parameters;
        }

        /// <summary>
        /// Gets the plugin action plugin id.
        /// </summary>
        public string PluginId { get; }

        /// <summary>
        /// Gets the plugin action id.
        /// </summary>
        public string PluginActionId { get; }

        /// <summary>
        /// Gets the plugin action help id.
        /// </summary>
        public string HelpTopicId { get; private set; }

        /// <summary>
        /// Gets the plugin action group name.
        /// </summary>
        public string GroupName { get; private set; }

        /// <summary>
        /// Gets the plugin action group description.
        /// </summary>
        public string GroupDescription { get; private set; }

        /// <summary>
        /// Gets the plugin action group status.
        /// </summary>
        public PluginActionGroupStatus PluginActionGroupStatus { get; private set; }

        /// <summary>
        /// Gets the plugin action name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the plugin action parameters.
        /// </summary>
        public IReadOnlyList<PluginActionParameter> Parameters { get; private set; }

        /// <summary>
        /// Copies every field except the identity ids. Returns false when the model is not a plugin
        /// action; otherwise it returns the base result even though the fields here were copied.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var updated = base.UpdateObject(model, parameter);

            if (model is not PluginAction action)
            {
                return false;
            }

            this.HelpTopicId = action.HelpTopicId;
            this.GroupName = action.GroupName;
            this.GroupDescription = action.GroupDescription;
            this.PluginActionGroupStatus = action.PluginActionGroupStatus;
            this.Name = action.Name;
            // The parameter list is shared with the source object and is not copied.
            this.Parameters = action.Parameters;

            return updated;
        }
    }
}
