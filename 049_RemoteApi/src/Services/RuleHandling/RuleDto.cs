using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.RuleHandling.Schedule;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// Specifies data for a rule
    /// </summary>
    [DataContract]
    public class RuleDto : DBDto
    {
        [DataMember]
        private IList<TriggerDto> triggers;
        [DataMember]
        private ScheduleConfigurationDto schedule;
        [DataMember]
        private IList<ActionDto> actions;
        [DataMember]
        private string name;
        [DataMember]
        private bool isEnabled;
        [DataMember]
        private bool isCustomizable;
        /// <summary>
        /// Set from outside; nothing in this class derives it from the actions.
        /// </summary>
        [DataMember]
        private bool badConfiguration;

        /// <summary>
        /// There is no setter, so callers add and remove triggers in this list rather than replace
        /// it. Actions works the same way.
        /// </summary>
        public IList<TriggerDto> Triggers
        {
            get { return triggers; }
        }

        public ScheduleConfigurationDto Schedule
        {
            get { return schedule; }
            set { schedule = value; }
        }

        public IList<ActionDto> Actions
        {
            get { return actions; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public bool IsCustomizable
        {
            get { return isCustomizable; }
            set { isCustomizable = value; }
        }

        /// <summary>
        ///  True if one or more actions are disabled because of bad configuration,
        ///  e.g. when a device powers down and the actions lack a valid device reference.
        /// </summary>
        public bool BadConfiguration
        {
            get { return badConfiguration; }
            set { badConfiguration = value; }
        }

        /// <summary>
        /// Triggers and actions start empty, while Schedule and Name stay null. Deserialization
        /// skips this constructor, so a payload lacking either list leaves that field null.
        /// </summary>
        public RuleDto(int? id, int? version)
            : base(id, version)
        {
            triggers = new List<TriggerDto>();
            actions = new List<ActionDto>();
        }

        /// <summary>
        /// A rule of the given server (the server id comes first, as on the other server-bound DTOs).
        /// </summary>
        public RuleDto(Guid serverId, int? id, int? version)
            : base(serverId, id, version)
        {
            triggers = new List<TriggerDto>();
            actions = new List<ActionDto>();
        }

        /// <summary>
        /// True: the rule's actions run only while all its triggers are active; false: while any is.
        /// </summary>
        [DataMember]
        public bool RequireAllTriggers { get; set; }
    }
}
