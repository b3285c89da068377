/*
 * Models one rule as a WPF dependency object with a name, enabled and customizable flags, a
 * bad-configuration flag, a schedule, and observable collections of triggers and actions. A new
 * rule starts with empty collections and an always-active schedule. Update copies another rule
 * into this one, cloning its schedule, triggers and actions. Clone builds on Update: it creates a
 * rule with the same Id, Version and ServerId and then calls Update. UpdateFromTemplate copies the
 * schedule, enabled state and record buffers from a template rule, and HandleAlarm adds or removes
 * the alarm action to match a flag.
 */
namespace Client.Configuration.Rules.RuleHandling.Data
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;

    using Client.Common;
    using Client.Common.Cameras.Data;
    using Client.Configuration.Cameras.Record.Data;
    using Client.Configuration.Rules.RuleHandling.Data.Actions;
    using Client.Configuration.Rules.RuleHandling.Data.Schedules;
    using Client.Configuration.Rules.RuleHandling.Data.Triggers;

    using WindowsClientApi.Services.RuleHandling;

    public class RuleDO : DbDo, ICloneable
    {
        /// <summary>
        /// These registrations pass no default value, so Name starts null and the bool properties
        /// start false until the constructor or a setter changes them.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(RuleDO));
        public static readonly DependencyProperty TriggersProperty = DependencyProperty.Register("Triggers", typeof(ObservableCollection<TriggerDO>), typeof(RuleDO));
        public static readonly DependencyProperty ActionsProperty = DependencyProperty.Register("Actions", typeof(ObservableCollection<ActionDO>), typeof(RuleDO));
        public static readonly DependencyProperty ScheduleProperty = DependencyProperty.Register("Schedule", typeof(ScheduleConfigurationDO), typeof(RuleDO));
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(RuleDO));
        public static readonly DependencyProperty IsCustomizableProperty = DependencyProperty.Register("IsCustomizable", typeof(bool), typeof(RuleDO), null);
        public static readonly DependencyProperty BadConfigurationProperty = DependencyProperty.Register("BadConfiguration", typeof(bool), typeof(RuleDO), null);

        public RuleDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            // Triggers and Actions have private setters and are assigned only here, so each rule
            // keeps these two collection instances for its whole life; Update refills them instead
            // of replacing them.
            this.Triggers = new ObservableCollection<TriggerDO>();
            this.Actions = new ObservableCollection<ActionDO>();

            this.Schedule = new ScheduleConfigurationDO();
            // A new rule is active at all times until a schedule is set or copied in.
            this.Schedule.ScheduleType = ScheduleTypeDto.AlwaysActive;

            this.IsCustomizable = true;
            this.BadConfiguration = false;
        }

        public string Name
        {
            get
            {
                return (string)this.GetValue(NameProperty);
            }

            set
            {
                this.SetValue(NameProperty, value);
            }
        }

        public ObservableCollection<TriggerDO> Triggers
        {
            get
            {
                return (ObservableCollection<TriggerDO>)this.GetValue(TriggersProperty);
            }

            private set
            {
                this.SetValue(TriggersProperty, value);
            }
        }

        public ObservableCollection<ActionDO> Actions
        {
            get
            {
                return (ObservableCollection<ActionDO>)this.GetValue(ActionsProperty);
            }

            private set
            {
                this.SetValue(ActionsProperty, value);
            }
        }

        public ScheduleConfigurationDO Schedule
        {
            get
            {
                return (ScheduleConfigurationDO)this.GetValue(ScheduleProperty);
            }

            set
            {
                this.SetValue(ScheduleProperty, value);
            }

        }

        public bool IsEnabled
        {
            get
            {
                return (bool)this.GetValue(IsEnabledProperty);
            }

            set
            {
                this.SetValue(IsEnabledProperty, value);
            }
        }

        public bool IsCustomizable
        {
            get
            {
                return (bool)this.GetValue(IsCustomizableProperty);
            }

            set
            {
                this.SetValue(IsCustomizableProperty, value);
            }
        }

        public bool BadConfiguration
        {
            get
            {
                return (bool)this.GetValue(BadConfigurationProperty);
            }
            set
            {
                this.SetValue(BadConfigurationProperty, value);
            }
        }

        /// <summary>
        /// Updates this instance with the values from the specified <see cref="RuleDO"/>.
        /// </summary>
        /// <param name="rule">The <see cref="RuleDO"/> to update from.</param>
        public void Update(RuleDO rule)
        {
            this.IsEnabled = rule.IsEnabled;
            this.Name = rule.Name;
            this.IsCustomizable = rule.IsCustomizable;
            this.BadConfiguration = rule.BadConfiguration;

            // When the source has no schedule, the current schedule is kept rather than set to
            // null.
            if(rule.Schedule != null)
            {
                this.Schedule = rule.Schedule.Clone() as ScheduleConfigurationDO;
            }

            // Clearing and refilling keeps the same collection objects, so anything holding or
            // bound to them sees the change through collection notifications. Each item is cloned,
            // so the two rules share no trigger or action objects.
            this.Triggers.Clear();
            foreach (var trigger in rule.Triggers)
            {
                this.Triggers.Add(trigger.Clone() as TriggerDO);
            }

            this.Actions.Clear();
            foreach (var action in rule.Actions)
            {
                this.Actions.Add(action.Clone() as ActionDO);
            }
        }

        /// <summary>
        /// Call to update the schedule and some action values from a template Rule.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "We want to force the use of a CameraDO object here as the method invokes methods relying on the id property used to belong to a camera object.")]
        public void UpdateFromTemplate(CameraDO camera, RuleDO ruleTemplate, ObservableCollection<StreamConfigurationDO> streamConfigurations, bool updateVideo)
        {
            // The template schedule is cloned, so this rule and the template do not share one
            // schedule object afterwards.
            this.Schedule = ruleTemplate.Schedule == null ? null : ruleTemplate.Schedule.Clone() as ScheduleConfigurationDO;
            this.IsEnabled = ruleTemplate.IsEnabled;

            // First throws InvalidOperationException when a rule has no RecordActionDO, so both
            // this rule and the template must hold one; only the first one found in each is used.
            var recordActionDO = this.Actions.First(action => action is RecordActionDO) as RecordActionDO;
            var templateRecordActionDO = ruleTemplate.Actions.First(action => action is RecordActionDO) as RecordActionDO;

            // Only the pre-buffer and post-buffer values come from the template; the record
            // action's other settings stay as they are.
            recordActionDO.PreBuffer = templateRecordActionDO.PreBuffer;
            recordActionDO.PostBuffer = templateRecordActionDO.PostBuffer;

            if (updateVideo)
            {
                // Picks the configuration from streamConfigurations that belongs to this camera's
                // id and has the same quality level as the template's stream.
                recordActionDO.CameraStreamConfiguration = StreamConfigurationDO.FindConfiguration(streamConfigurations, camera.Id, templateRecordActionDO.CameraStreamConfiguration.QualityLevel);
            }
        }

        public void HandleAlarm(bool isAlarmEnabled, string cameraName)
        {
            if (isAlarmEnabled)
            {
                // Adding only when none exists keeps repeated calls with true from creating
                // duplicate alarm actions.
                if (!this.Actions.Any(a => a is AlarmActionDO))
                {
                    var alarmAction = new AlarmActionDO(null, null, this.ServerId);
                    alarmAction.Title = "PredefinedMotionDetection";
                    alarmAction.AlarmDescription = "Motion on camera " + cameraName;
                    this.Actions.Add(alarmAction);
                }
            }
            else
            {
                // ToList takes a snapshot first, so removing from Actions does not change the
                // sequence being enumerated; every alarm action is removed, not just the first.
                this.Actions.Where(a => a is AlarmActionDO).ToList().ForEach(action => this.Actions.Remove(action));
            }
        }

        /// <summary>
        /// Performs a deep copy of the rule.
        /// </summary>
        public object Clone()
        {
            // The copy goes through Update, so the clone gets its own schedule, trigger and action
            // objects while keeping this rule's identity values.
            var result = new RuleDO(this.Id, this.Version, this.ServerId);

            result.Update(this);
            return result;
        }
    }


}
