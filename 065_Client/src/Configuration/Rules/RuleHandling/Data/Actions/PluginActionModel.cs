/*
 * Rule-action model for a plugin action, identified by server, plugin id and plugin action id,
 * with user-entered parameter values held in ActionData. Description and HelpTopic look up the
 * matching cached plugin action each time they are read. Without a match, both return an empty
 * string. Clone and Copy both give the new model its own ActionData dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using CA.Core;
using CA.Core.Properties;

using WindowsClientApi.Services.RuleHandling.Actions;
 
using Client.Application.Help;
using Client.Common.Cache.PluginActions;
using Client.Common.Cache.PluginActions.Data;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
  public class PluginActionModel : ActionModel, IHelpTopic
  {
    private readonly IPluginActionCacheService pluginActionCacheService;

    public PluginActionModel(int? id, int? version, ServerId serverId, string groupName)
      : base(id, version, serverId, ActionType.PluginAction)
    {
      // The cache service is resolved once per instance and is used by every later lookup.
      pluginActionCacheService = ServiceLocator.Get<IPluginActionCacheService>();
      GroupName = groupName;
    }

    public override string Description
    {
      get
      {
        var pluginAction = GetPluginAction();
        if (pluginAction == null)
        {
          return string.Empty;
        }

        var description = new StringBuilder(Client.Properties.Resources.ActionDescription.FormatUI(pluginAction.GroupName, pluginAction.Name));
        // The configuration line is added only when values were entered and the cached action
        // defines parameters.
        if (!ActionData.IsEmpty() && pluginAction.Parameters != null)
        {
          var strParams = new StringBuilder();
          var count = pluginAction.Parameters.Count;
          for (var i = 0; i < count; i++)
          {
            string paramValue;
            var p = pluginAction.Parameters[i];
            // If no value is stored for this parameter id, paramValue stays null and prints as
            // empty.
            ActionData.TryGetValue(p.Id, out paramValue);

            var paramName = p.Name;
            var ep = p as PluginActionEnumerationParameter;

            if (ep != null && ep.Options != null)
            {
              // For enumeration parameters the stored value is an option id, so it is replaced
              // with that option's name. An unknown id gives null, and more than one matching
              // option throws.
              var o = ep.Options.SingleOrDefault(x => x.Id == paramValue);
              paramValue = o?.Name;
            }

            // Entries are comma-separated except after the last. For example, parameters A=1 and
            // B=x give 'A - 1', 'B - x'.
            strParams.Append("'" + paramName + " - " + paramValue + "'" + (i == pluginAction.Parameters.Count - 1 ? "" : ", "));
          }

          description.Append(Environment.NewLine);
          description.Append(Client.Properties.Resources.ActionConfiguration.FormatUI(strParams.ToString()));
        }

        return description.ToString();
      }
    }

    public override bool IsValid
    {
      get
      {
        // Plugin actions report themselves valid without checking ActionData.
        return true;
      }
    }

    public string HelpTopic
    {
      get
      {
        var action = GetPluginAction();
        if (action == null)
        {
          return string.Empty;
        }

        return action.HelpTopicId;
      }
    }

    public string GroupName
    {
      get
      {
        return Get<string>();
      }
      set
      {
        Set(value);
      }
    }

    public string PluginId { get; set; }

    public string PluginActionId { get; set; }

    public IDictionary<string, string> ActionData { get; set; }

    public override object Clone()
    {
      return new PluginActionModel(Id, Version, ServerId, GroupName)
      {
        PluginId = PluginId,
        PluginActionId = PluginActionId,
        ActionData = new Dictionary<string, string>(ActionData)
      };
    }

    /// <summary>
    /// Unlike Clone, Copy passes a null id and version. ActionData must be non-null here, because
    /// the dictionary constructor throws on null.
    /// </summary>
    public override object Copy()
    {
      return new PluginActionModel(null, null, ServerId, GroupName)
      {
        PluginId = PluginId,
        PluginActionId = PluginActionId,
        ActionData = new Dictionary<string, string>(ActionData)
      };
    }

    private PluginAction GetPluginAction()
    {
      // The match must be unique: SingleOrDefault returns null for none and throws if several
      // cached actions share all three keys.
      return pluginActionCacheService.GetPluginActions(pa => pa.ServerId == ServerId && pa.PluginId == PluginId && pa.PluginActionId == PluginActionId).SingleOrDefault();
    }
  }
}
