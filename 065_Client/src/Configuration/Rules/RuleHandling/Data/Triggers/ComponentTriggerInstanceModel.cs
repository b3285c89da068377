/*
 * Holds one configured component trigger: the server, component, trigger group and trigger ids, a
 * hysteresis time and the chosen parameter values keyed by parameter id. Description looks the
 * group and trigger up in the component trigger cache. It turns them, with each parameter's name
 * and chosen value, into a two-line localized text. Clone keeps the id and version, while Copy
 * passes null for both. The cache service is fetched from the service locator when the object is
 * built, so it must be registered before any instance is created.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;

    using CA.Core.Properties;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using Client.Common.Cache.ComponentTriggers;
    using Client.Common.Cache.ComponentTriggers.Data;
    using Client.Properties;

    using WindowsClientApi.Services.RuleHandling.Triggers;

    /// <summary>
    /// <para>
    /// This class represents a component trigger instance model.
    /// </para>
    /// </summary>
    public class ComponentTriggerInstanceModel : TriggerModel
    {
        /// <summary>
        /// Read only by Description, which resolves group, trigger and parameter names on each call
        /// instead of storing them in the model.
        /// </summary>
        private readonly IComponentTriggerCacheService componentTriggerCacheService;

        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="ComponentTriggerInstanceModel" /> class.
        /// </para>
        /// </summary>
        /// <param name="id">An identifier.</param>
        /// <param name="version">A version.</param>
        /// <param name="serverId">A server identifier.</param>
        /// <param name="componentId">A component id.</param>
        /// <param name="groupId">A group id.</param>
        public ComponentTriggerInstanceModel(int? id, int? version, ServerId serverId, string componentId, string groupId)
            : base(id, version, serverId, TriggerType.ComponentTrigger)
        {
            // The lookup runs in the constructor, so Clone and Copy each fetch the service again
            // for the new instance.
            this.componentTriggerCacheService = ServiceLocator.Get<IComponentTriggerCacheService>();

            this.ComponentId = componentId;
            this.GroupId = groupId;
            // Starts empty, so Description can loop over it without a null check until a caller
            // replaces it through the setter.
            this.ParameterValues = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets or sets the hysteresis time.
        /// </summary>
        public TimeSpan Hysteresis { get; set; }

        /// <summary>
        /// Gets a value representing the investigated component id.
        /// </summary>
        public string ComponentId { get; }

        /// <summary>
        /// Gets a value representing the investigated group id.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        /// Gets or sets a value representing the investigated trigger id.
        /// </summary>
        public string TriggerId { get; set; }

        /// <summary>
        /// Gets or sets a read only collection of key value pairs, which contains parameter id and a selected value.
        /// </summary>
        public IReadOnlyDictionary<string, string> ParameterValues { get; set; }

        /// <inheritdoc />
        public override string Description
        {
            get
            {
                // The group is matched on server, component and group id together; the first match
                // wins.
                var group = this.componentTriggerCacheService.GetComponentTriggerGroups(
                                t => t.ServerId == this.ServerId &&
                                     t.ComponentId == this.ComponentId &&
                                     t.ComponentTriggerGroupId == this.GroupId)
                            .FirstOrDefault();
                // TriggerId has no default and may still be null here, in which case a trigger is
                // found only if one in the cache also has a null id.
                var trigger = this.componentTriggerCacheService.GetComponentTriggers(
                                t => t.ServerId == this.ServerId &&
                                     t.ComponentId == this.ComponentId &&
                                     t.ComponentTriggerGroupId == this.GroupId &&
                                     t.ComponentTriggerId == this.TriggerId)
                            .FirstOrDefault();

                // Without both names the heading cannot be built, so an unresolved group or
                // trigger gives an empty description rather than a partial one.
                if (group == null || trigger == null)
                {
                    return string.Empty;
                }

                var descriptionBuilder = new StringBuilder(
                    Resources.TriggerDescription.FormatUI(group.Name, trigger.Name));

                var parametersStringBuilder = new StringBuilder();
                // Index-based so the loop can tell whether the current entry is the last and leave
                // off the trailing separator.
                for (var i = 0; i < this.ParameterValues.Count; i++)
                {
                    // ElementAt walks the dictionary in its own enumeration order, which sets the
                    // order of the parameters in the text.
                    var parameterIdValuePair = this.ParameterValues.ElementAt(i);
                    // Parameter ids that the cached trigger no longer defines are skipped and do
                    // not appear in the text.
                    var currentParameter = trigger.Parameters.FirstOrDefault(p => p.Id == parameterIdValuePair.Key);
                    if (currentParameter != null)
                    {
                        var parameterName = currentParameter.Name;
                        var parameterValue = parameterIdValuePair.Value;
                        // An enumeration parameter stores an option id, so the id is swapped for
                        // the option's display name; other parameter types print the stored value
                        // as it is.
                        if (currentParameter is ComponentTriggerEnumerationParameter enumerationParameter &&
                            enumerationParameter.Options != null)
                        {
                            // SingleOrDefault gives null when no option matches, and the null
                            // prints as empty text; it throws if two options share the id.
                            parameterValue = enumerationParameter.Options.SingleOrDefault(
                                               o => o.Id == parameterIdValuePair.Value)
                                             ?.Name;
                        }

                        // Each entry becomes 'Name - Value'; for example, parameters Level=3 and
                        // Mode=opt1 with option name Fast give 'Level - 3', 'Mode - Fast'.
                        parametersStringBuilder
                            .Append(FormattableString.Invariant($"'{parameterName} - {parameterValue}'{(i == this.ParameterValues.Count - 1 ? "" : ", ")}"));
                    }
                }

                // The parameter summary goes on a line of its own below the group and trigger
                // heading.
                descriptionBuilder.Append(Environment.NewLine);
                descriptionBuilder.Append(Resources.TriggerConfiguration.FormatUI(parametersStringBuilder.ToString()));

                return descriptionBuilder.ToString();
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Same id and version as the source, so the clone stands for the same stored trigger;
            // the ParameterValues dictionary instance is shared, not copied.
            return new ComponentTriggerInstanceModel(this.Id, this.Version, this.ServerId, this.ComponentId, this.GroupId)
                       {
                           Hysteresis = this.Hysteresis,
                           TriggerId = this.TriggerId,
                           ParameterValues = this.ParameterValues
            };
        }

        /// <inheritdoc />
        public override object Copy()
        {
            // Null id and version make the copy a new trigger, while it keeps the same server,
            // component, group, trigger and parameter settings.
            return new ComponentTriggerInstanceModel(null, null, this.ServerId, this.ComponentId, this.GroupId)
                       {
                           Hysteresis = this.Hysteresis,
                           TriggerId = this.TriggerId,
                           ParameterValues = this.ParameterValues
                       };
        }
    }
}
