/*
 * Extension methods that reduce a collection of RuleModel instances to what every rule shares:
 * schedule, trigger mode, triggers and actions. Each method works on its own and enumerates the
 * input several times, so a lazily built sequence is re-run on every pass. A null result from the
 * schedule and trigger-mode methods means the rules disagree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Rules.RuleHandling.UI
{
    internal static class AggregatedRuleModelHelper
    {
        public static ScheduleModel GetCommonScheduleFromRules(this IEnumerable<RuleModel> rules)
        {
            // With no rules this returns null. With exactly one rule it returns that rule's
            // schedule, which may itself be null.
            if (rules.Count() <= 1)
            {
                return rules.FirstOrDefault()?.Schedule;
            }

            // If any schedule is missing, the rules cannot share one.
            if (rules.Any(r => r.Schedule == null))
            {
                return null;
            }

            var schedules = rules.Select(r => r.Schedule).ToList();
            // Distinct relies on whatever equality ScheduleModel defines.
            if (schedules.Distinct().Count() == 1)
            {
                return rules.First().Schedule;
            }

            // Schedules with a null Id are skipped here, so Ids 5, null, 5 give a count of 1 and
            // schedules[0] is returned.
            if (schedules.Where(s => s.Id != null).Select(s => s.Id).Distinct().Count() == 1)
            {
                return schedules.First();
            }

            // If the types agree but the schedules differ, this returns a new model with only
            // ScheduleType set.
            if (schedules.All(s => s.ScheduleType == ScheduleType.Always))
            {
                return new ScheduleModel { ScheduleType = ScheduleType.Always };
            }

            if (schedules.All(s => s.ScheduleType == ScheduleType.Never))
            {
                return new ScheduleModel { ScheduleType = ScheduleType.Never };
            }

            return null;
        }

        public static bool? GetCommonRequireAllTriggers(this IEnumerable<RuleModel> rules)
        {
            // All is true on an empty input, so no rules yields true.
            if (rules.All(r => r.RequireAllTriggers))
            {
                return true;
            }

            if (rules.All(r => !r.RequireAllTriggers))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// A trigger is common when every other rule has one with the same TriggerType and
        /// Description. Each such key is added once, using the first instance met. With rules
        /// A{x,y} and B{x}, only x is returned. A single rule returns each of its distinct
        /// triggers, and an empty input returns an empty list.
        /// </summary>
        public static IEnumerable<TriggerModel> GetCommonTriggers(this IEnumerable<RuleModel> rules)
        {
            var commonTriggers = new List<TriggerModel>();

            foreach (var rule in rules)
            {
                foreach (var trigger in rule.Triggers)
                {
                    string triggerDescription = trigger.Description;
                    if (!commonTriggers.Any(t => t.TriggerType == trigger.TriggerType && t.Description == triggerDescription))
                    {
                        // Except is a set operation based on RuleModel equality, so it also drops
                        // duplicates of other rules.
                        if (rules.Except(new List<RuleModel> { rule }).All(r => r.Triggers.Any(t =>
                                t.TriggerType == trigger.TriggerType && t.Description == triggerDescription)))
                        {
                            commonTriggers.Add(trigger);
                        }
                    }
                }
            }

            return commonTriggers;
        }

        /// <summary>
        /// Works like GetCommonTriggers, but matches actions on ActionType and Description.
        /// </summary>
        public static IEnumerable<ActionModel> GetCommonActions(this IEnumerable<RuleModel> rules)
        {
            var commonActions = new List<ActionModel>();

            foreach (var rule in rules)
            {
                foreach (var action in rule.Actions)
                {
                    string actionDescription = action.Description;
                    if (!commonActions.Any(t => t.ActionType == action.ActionType && t.Description == actionDescription))
                    {
                        if (rules.Except(new List<RuleModel> { rule }).All(r => r.Actions.Any(a =>
                                a.ActionType == action.ActionType && a.Description == actionDescription)))
                        {
                            commonActions.Add(action);
                        }
                    }
                }
            }

            return commonActions;
        }
    }
}
