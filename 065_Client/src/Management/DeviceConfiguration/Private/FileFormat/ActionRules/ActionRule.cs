namespace Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules
{
    using System.Collections.Generic;

    /// <summary>
    ///     Action rule.
    /// </summary>
    internal class ActionRule
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ActionRule" /> class.
        /// </summary>
        /// <param name="name">Name of the rule.</param>
        /// <param name="isEnabled">True if enabled.</param>
        /// <param name="action">Primary action.</param>
        /// <param name="failoverAction">Failover action.</param>
        /// <param name="startEvent">Start event.</param>
        /// <param name="conditions">Conditions.</param>
        /// <param name="scheduleIds">Schedule ids.</param>
        /// <param name="activationTimeout">Activation Timeout.</param>
        public ActionRule(
            string name,
            bool isEnabled,
            Action action,
            Action failoverAction,
            Event startEvent,
            IList<Event> conditions,
            IList<string> scheduleIds,
            int? activationTimeout)
        {
            // The actions and the start event may be null; the writer omits them and the parser
            // returns null when their element is missing. Conditions and ScheduleIds must be
            // non-null when saving, because the writer enumerates both. The parser returns null
            // for them only when their list element is absent.
            this.Name = name;
            this.IsEnabled = isEnabled;
            this.PrimaryAction = action;
            this.FailoverAction = failoverAction;
            this.StartEvent = startEvent;
            this.Conditions = conditions;
            this.ScheduleIds = scheduleIds;
            // A null timeout is written as an empty ActivationTimeout element.
            this.ActivationTimeout = activationTimeout;
        }

        /// <summary>
        ///     Gets the rule name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether the rule is enabled.
        /// </summary>
        public bool IsEnabled { get; private set; }

        /// <summary>
        ///     Gets the primary rule action.
        /// </summary>
        public Action PrimaryAction { get; private set; }

        /// <summary>
        ///     Gets the failover rule action.
        /// </summary>
        public Action FailoverAction { get; private set; }

        /// <summary>
        ///     Gets the rule start event.
        /// </summary>
        public Event StartEvent { get; private set; }

        /// <summary>
        ///     Gets a list of events that evaluates to true before activating the rule.
        /// </summary>
        public IList<Event> Conditions { get; private set; }

        /// <summary>
        ///     Gets a list of schedule ids. If no Activation Schedule message is found, the event is ignored.
        /// </summary>
        public IList<string> ScheduleIds { get; private set; }

        /// <summary>
        ///     Gets the length of time that the service waits for the termination status message from the device.
        /// </summary>
        public int? ActivationTimeout { get; private set; }
    }
}
