/*
 * Describes an action rule, which is a named link that can be switched on or off. It runs from a
 * start event, further event conditions and schedule ids to a primary action and a failover
 * action, with an optional activation timeout. Schedules are referred to by id strings rather than
 * by embedded objects.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules
{
    [DataContract]
    public class ActionRuleDto
    {
        /// <summary>
        /// The action argument becomes PrimaryAction. Every argument, nulls included, is stored as
        /// given.
        /// </summary>
        public ActionRuleDto(
            string name,
            bool isEnabled,
            ActionDto action,
            ActionDto failoverAction,
            EventDto startEvent,
            IList<EventDto> conditions,
            IList<string> scheduleIds,
            int? activationTimeout)
        {
            Name = name;
            IsEnabled = isEnabled;
            PrimaryAction = action;
            FailoverAction = failoverAction;
            StartEvent = startEvent;
            Conditions = conditions;
            ScheduleIds = scheduleIds;
            ActivationTimeout = activationTimeout;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public bool IsEnabled { get; private set; }

        [DataMember]
        public ActionDto PrimaryAction { get; private set; }

        [DataMember]
        public ActionDto FailoverAction { get; private set; }

        [DataMember]
        public EventDto StartEvent { get; private set; }

        [DataMember]
        public IList<EventDto> Conditions { get; private set; }

        /// <summary>
        /// Holds schedule ids as strings rather than ScheduleDto objects, so the schedules
        /// themselves travel separately, for example in a configuration's Schedules list.
        /// </summary>
        [DataMember]
        public IList<string> ScheduleIds { get; private set; }

        /// <summary>
        /// This property is marked as a data member, so it is serialized and may be null
        /// only when no timeout is configured.
        /// </summary>
        [DataMember]
        public int? ActivationTimeout { get; private set; }
    }
}
