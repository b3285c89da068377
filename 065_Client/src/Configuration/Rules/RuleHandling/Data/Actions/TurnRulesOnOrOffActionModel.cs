/*
 * Action model for a ToggleRule action. It records which rule IDs to switch, the target state,
 * whether to follow the trigger and an optional delay. The delay is held both as total seconds and
 * as a minutes/seconds split. Each of the three setters pushes its change to the others, and the
 * inequality checks stop the chain once all three agree. Description looks up rule names by ID in
 * AllRuleDtos. Clone keeps Id and Version while Copy clears them, and both share the same Rules
 * list and AllRuleDtos reference.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.ClientCommunication.Servers;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class TurnRulesOnOrOffActionModel : ActionModel
    {
        public TurnRulesOnOrOffActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.ToggleRule)
        {
            Rules = new List<int>();

            // Setting DelayLength here runs its setter, which also fills in the minutes and
            // seconds parts from the same value.
            ShouldFollowTrigger = false;
            DelayLength = 0;
            State = RuleState.On;
        }

        public IList<int> Rules { get; set; }

        public bool ShouldFollowTrigger
        {
            get { return Get<bool>("ShouldFollowTrigger"); }
            set { Set(value, "ShouldFollowTrigger"); }
        }

        /// <summary>
        /// Total delay in seconds, kept in step with the minutes/seconds split. Example: 125 gives
        /// 2 minutes and 5 seconds. DelayInMinutes holds all whole minutes, so it can exceed 59.
        /// </summary>
        public int DelayLength
        {
            get { return Get<int>("DelayLength"); }
            set
            {
                Set(value, "DelayLength");

                // Example: setting 125 stores it, then writes minutes 2. That setter recombines 2
                // with the old seconds value 0 into 120 and writes DelayLength back to 120. The
                // outer setter, still holding its local 125, then writes seconds 5, which restores
                // 125. The values end at 125, 2 and 5, passing through 120 on the way.
                var timeSpan = TimeSpan.FromSeconds(value);
                if (DelayInMinutes != (int)timeSpan.TotalMinutes)
                {
                    DelayInMinutes = (int)timeSpan.TotalMinutes;
                }

                if (DelayInSeconds != timeSpan.Seconds)
                {
                    DelayInSeconds = timeSpan.Seconds;
                }
            }
        }

        public int DelayInMinutes
        {
            get { return Get<int>("DelayInMinutes"); }
            set
            {
                Set(value, "DelayInMinutes");

                // Recombines with the current seconds part. Example: with DelayInSeconds 5,
                // setting minutes to 3 gives 185, and that setter finds the split already matching
                // and stops.
                var newSeconds = value * 60 + DelayInSeconds;
                if (DelayLength != newSeconds)
                {
                    DelayLength = newSeconds;
                }
            }
        }

        public int DelayInSeconds
        {
            get { return Get<int>("DelayInSeconds"); }
            set
            {
                Set(value, "DelayInSeconds");

                // Example: with DelayInMinutes 2, setting seconds to 30 gives DelayLength 150,
                // whose split already matches.
                var newSeconds = DelayInMinutes * 60 + value;
                if (DelayLength != newSeconds)
                {
                    DelayLength = newSeconds;
                }
            }
        }

        public RuleState State
        {
            get { return Get<RuleState>("State"); }
            set { Set(value, "State"); }
        }

        public IEnumerable<RuleDto> AllRuleDtos
        {
            get { return Get<IEnumerable<RuleDto>>("AllRuleDtos"); }
            set { Set(value, "AllRuleDtos"); }
        }

        public override string Description
        {
            get
            {
                // With no rules selected the text is UnknownAction, whatever the state or delay.
                if (Rules.Count == 0)
                {
                    return Resources.UnknownAction;
                }

                // Empty when AllRuleDtos is null; otherwise the names are joined in AllRuleDtos
                // order.
                var ruleNames = GetRuleNames();


                // The text is picked from eight resources, by follow-trigger, by DelayLength above
                // 0, and by On or Off.
                if (ShouldFollowTrigger)
                {
                    if (DelayLength > 0)
                    {
                        // The delayed follow-trigger format receives the rule names twice, as {0}
                        // and {2}, with the delay as {1}.
                        return string.Format(CultureInfo.CurrentCulture, State == RuleState.On
                            ? Resources.TurnRuleDescriptionOn_KeepState_Delay
                            : Resources.TurnRuleDescriptionOff_KeepState_Delay,
                            ruleNames, GetDelayDescription(), ruleNames);
                    }

                    return string.Format(CultureInfo.CurrentCulture, State == RuleState.On
                        ? Resources.TurnRuleDescriptionOn_KeepState
                        : Resources.TurnRuleDescriptionOff_KeepState, ruleNames);
                }
                
                if (DelayLength > 0)
                {
                    return string.Format(CultureInfo.CurrentCulture, State == RuleState.On
                        ? Resources.TurnRuleDescriptionOn_Delay
                        : Resources.TurnRuleDescriptionOff_Delay, ruleNames, GetDelayDescription());
                }

                return string.Format(CultureInfo.CurrentCulture, State == RuleState.On ? Resources.TurnRuleDescriptionOn : Resources.TurnRuleDescriptionOff,
                    ruleNames);
            }
        }

        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        public override object Clone()
        {
            // DelayLength is assigned in the initializer, so its setter rebuilds the minutes and
            // seconds split in the new object.
            return new TurnRulesOnOrOffActionModel(Id, Version, ServerId)
            {
                Rules = Rules,
                State = State,
                ShouldFollowTrigger = ShouldFollowTrigger,
                DelayLength = DelayLength,
                AllRuleDtos = AllRuleDtos
            };
        }

        public override object Copy()
        {
            return new TurnRulesOnOrOffActionModel(null, null, ServerId)
            {
                Rules = Rules,
                State = State,
                ShouldFollowTrigger = ShouldFollowTrigger,
                DelayLength = DelayLength,
                AllRuleDtos = AllRuleDtos
            };
        }

        private string GetRuleNames()
        {
            // Only DTOs that have an Id found in Rules contribute a name; IDs in Rules with no
            // matching DTO are silently skipped.
            return AllRuleDtos != null ? String.Join(", ", AllRuleDtos.Where(r => r.Id.HasValue && Rules.Contains(r.Id.Value)).Select(x => x.Name)) : String.Empty;
        }

        private string GetDelayDescription()
        {
            var description = new StringBuilder();

            // Example: 125 seconds gives NumberOfMinutes with 2 followed by NumberOfSeconds with
            // 5, and 60 gives only OneMinute. The two parts are appended with no separator beyond
            // what the resource strings contain.
            TimeSpan delaySpan = TimeSpan.FromSeconds(DelayLength);
            int minutes = (int)delaySpan.TotalMinutes;
            if (minutes > 0)
            {
                description.AppendFormat(CultureInfo.CurrentCulture, minutes == 1 ? Resources.OneMinute : Resources.NumberOfMinutes, minutes);
            }
            if (delaySpan.Seconds > 0)
            {
                description.AppendFormat(CultureInfo.CurrentCulture, delaySpan.Seconds == 1 ? Resources.OneSecondContainer : Resources.NumberOfSeconds, delaySpan.Seconds);
            }

            return description.ToString();
        }
    }
}
