/*
 * Represents a rule action that runs a component action, identified by server, component id and
 * component action id. The user's parameter values are held in ActionData, keyed by parameter id.
 * The matching definition is looked up in the component action cache each time Description or
 * HelpTopic is read. Both therefore reflect the cache's current contents and fall back to an empty
 * string when nothing matches.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;

using CA.Core.Properties;

using Client.Application.Help;
using Client.Common.Cache.ComponentActions;
using Client.Common.Cache.ComponentActions.Data;
using Client.Properties;

using WindowsClientApi.Services.RuleHandling.Actions;

#endregion Using Directives

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    ///     Model for generic component action.
    /// </summary>
    public class ComponentActionModel : ActionModel, IHelpTopic
    {
        /// <summary>
        /// Resolved once in the constructor, and every lookup in GetComponentAction goes through
        /// it.
        /// </summary>
        private readonly IComponentActionCacheService componentActionCacheService;

        public ComponentActionModel(int? id, int? version, ServerId serverId, string groupName)
            : base(id, version, serverId, ActionType.ComponentAction)
        {
            // Resolved from the service locator, so that service must be registered before any
            // model is constructed, including the ones made by Clone and Copy.
            this.componentActionCacheService = ServiceLocator.Get<IComponentActionCacheService>();
            this.GroupName = groupName;
        }

        public override string Description
        {
            get
            {
                var action = this.GetComponentAction();

                // A missing definition gives an empty description rather than a partial one.
                if (action == null)
                    return string.Empty;

                var sb = new StringBuilder(Resources.ActionDescription.FormatUI(action.GroupName, action.Name));
                // Parameter details are appended only when some values have been stored and the
                // definition declares parameters.
                var enabled = !this.ActionData.IsEmpty();

                if (enabled && action.Parameters != null)
                {
                    var parametersSb = new StringBuilder();

                    for (var i = 0; i < action.Parameters.Count; i++)
                    {
                        var valueKvp = action.Parameters[i];
                        // A parameter with no stored value leaves paramValue null, so it prints
                        // with an empty value.
                        this.ActionData.TryGetValue(valueKvp.Id, out var paramValue);
                        var paramName = valueKvp.Name;

                        // Enumeration values are stored as option ids and shown by option name,
                        // and an id with no matching option also prints empty. Example: parameter
                        // Speed with value 5 and parameter Mode with stored id 2 naming option
                        // High give 'Speed - 5', 'Mode - High'.
                        if (valueKvp is ComponentActionEnumerationParameter param && param.Options != null)
                        {
                            var singleOrDefault = param.Options.SingleOrDefault(o => o.Id == paramValue);
                            paramValue = singleOrDefault?.Name;
                        }

                        // The comma separator is skipped after the last parameter.
                        parametersSb.Append(FormattableString.Invariant($"'{paramName} - {paramValue}'{(i == action.Parameters.Count - 1 ? "" : ", ")}"));
                    }

                    sb.Append(Environment.NewLine);
                    sb.Append(Resources.ActionConfiguration.FormatUI(parametersSb.ToString()));
                }

                return sb.ToString();
            }
        }

        public override bool IsValid => true;

        public string HelpTopic
        {
            get
            {
                var action = this.GetComponentAction();

                if (action == null)
                    return string.Empty;

                return action.HelpTopicId;
            }
        }

        public string GroupName { get => Get<string>(); set => Set(value); }

        public string? ComponentId { get; set; }

        public string? ComponentActionId { get; set; }

        public IDictionary<string, string> ActionData { get; set; }

        /// <summary>
        /// Keeps Id and Version. ActionData is copied into a new dictionary, so edits to the
        /// clone's entries do not reach this instance.
        /// </summary>
        public override object Clone()
        {
            return new ComponentActionModel(this.Id, this.Version, this.ServerId, this.GroupName)
            {
                ComponentId = this.ComponentId,
                ComponentActionId = this.ComponentActionId,
                ActionData = new Dictionary<string, string>(this.ActionData)
            };
        }

        public override object Copy()
        {
            // Same as Clone, except Id and Version are left null.
            return new ComponentActionModel(null, null, this.ServerId, this.GroupName)
            {
                ComponentId = this.ComponentId,
                ComponentActionId = this.ComponentActionId,
                ActionData = new Dictionary<string, string>(this.ActionData)
            };
        }

        private ComponentAction GetComponentAction()
        {
            // Matches on all three keys. SingleOrDefault returns null when none match and throws
            // if more than one does.
            return this.componentActionCacheService.GetComponentActions(pa => pa.ServerId == this.ServerId && pa.ComponentId == this.ComponentId && pa.ComponentActionId == this.ComponentActionId).SingleOrDefault();
        }
    }
}
