/*
 * Models a rule trigger bound to one component trigger group, holding the chosen trigger id, its
 * parameter values and a hysteresis time. Description looks up the group and the trigger in the
 * component trigger cache by server, component, group and trigger ids. It then builds a UI text
 * that names both and lists each parameter the cached trigger defines. Clone keeps Id and Version,
 * while Copy clears them and keeps everything else.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.ComponentTriggers;
using Client.Common.Cache.ComponentTriggers.Data;
using WindowsClientApi.Services.RuleHandling.Triggers;
using CA.Core.Properties;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class ComponentTriggerModel : TriggerModel
    {
        private readonly IComponentTriggerCacheService componentTriggerCacheService;

        public ComponentTriggerModel(int? id, int? version, ServerId serverId, string componentId, string groupId)
            : base(id, version, serverId, TriggerType.ComponentTrigger)
        {
            // Resolved once per instance through the service locator, so the cache service must be
            // registered before any model is built; Description queries it on every read.
            componentTriggerCacheService = ServiceLocator.Get<IComponentTriggerCacheService>();

            ComponentId = componentId;
            GroupId = groupId;
            // Starts empty, so until values are assigned Description shows only the group and
            // trigger names.
            ParameterValues = new Dictionary <string, string>();
        }

        /// <summary>
        /// Hysteresis is a known concept in control systems theory: the controller doesn’t start
        /// reacting again right away after returning to normal, because the conditions would
        /// be very similar as in the moment before the threshold was exceeded.
        /// Instead the controller waits until the state of the system has been normal for a duration that’s called
        /// the window time.
        /// </summary>
        public TimeSpan Hysteresis { get; set; }

        public string ComponentId { get; }
        public string GroupId { get; }
        /// <summary>
        /// Neither constructor sets this; Description compares it with each cached trigger's id.
        /// </summary>
        public string TriggerId { get; set; }
        /// <summary>
        /// Keys are parameter ids; for enumeration parameters the value is an option id that
        /// Description turns into the option's name.
        /// </summary>
        public IReadOnlyDictionary<string, string> ParameterValues { get; set; }

        public override string Description
        {
            get
            {
                var triggerGroup = componentTriggerCacheService.GetComponentTriggerGroups(t => t.ServerId == ServerId && t.ComponentId == ComponentId && t.ComponentTriggerGroupId == GroupId).FirstOrDefault();
                var trigger = componentTriggerCacheService.GetComponentTriggers(t => t.ServerId == ServerId && t.ComponentId == ComponentId && t.ComponentTriggerGroupId == GroupId && t.ComponentTriggerId == TriggerId).FirstOrDefault();

                // If either lookup fails, the text is empty rather than a partial description.
                if (triggerGroup == null || trigger == null)
                {
                    return string.Empty;
                }

                var descriptionValue = new StringBuilder(Resources.TriggerDescription.FormatUI(triggerGroup.Name, trigger.Name));
                var parametersValue = new StringBuilder();

                // Indexing lets the loop spot the final entry and leave off its separator: for the
                // entries A=1 and B=x it builds "'A - 1', 'B - x'".
                for (var i = 0; i < ParameterValues.Count; i++)
                {
                    var parameterIdValuePair = ParameterValues.ElementAt(i);
                    // An entry whose key matches no parameter on the cached trigger is skipped.
                    var parameter = trigger.Parameters.FirstOrDefault(p => p.Id == parameterIdValuePair.Key);

                    if (parameter == null)
                    {
                        continue;
                    }
                    
                    var parameterName = parameter.Name;
                    var parameterValue = parameterIdValuePair.Value;

                    if (parameter is ComponentTriggerEnumerationParameter enumParameter && enumParameter.Options != null)
                    {
                        // If no option has this id the value becomes null and prints as empty;
                        // SingleOrDefault throws if two options share the id.
                        parameterValue = enumParameter.Options.SingleOrDefault(o => o.Id == parameterIdValuePair.Value)?.Name;
                    }

                    // Uses the invariant culture, so the 'name - value' pairs do not depend on the
                    // UI culture.
                    parametersValue.Append(FormattableString.Invariant($@"'{parameterName} - {parameterValue}'{(i == ParameterValues.Count - 1 ? "" : ", ")}"));
                }

                // The configuration line is added only when at least one parameter was listed.
                if (parametersValue.Length > 0)
                {
                    descriptionValue.Append(Environment.NewLine);
                    descriptionValue.Append(Resources.TriggerConfiguration.FormatUI(parametersValue.ToString()));
                }

                return descriptionValue.ToString();
            }
        }

        public override object Clone()
        {
            // The clone shares the same ParameterValues instance with this model.
            return new ComponentTriggerModel(Id, Version, ServerId, ComponentId, GroupId)
            {
                Hysteresis = Hysteresis,
                TriggerId = TriggerId,
                ParameterValues = ParameterValues
            };
        }

        public override object Copy()
        {
            // Null Id and Version give a new trigger with the same settings, and it still shares
            // ParameterValues.
            return new ComponentTriggerModel(null, null, ServerId, ComponentId, GroupId)
            {
                Hysteresis = Hysteresis,
                TriggerId = TriggerId,
                ParameterValues = ParameterValues
            };
        }
    }
}
