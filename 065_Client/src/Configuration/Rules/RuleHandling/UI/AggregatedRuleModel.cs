/*
 * Edits one or more rules at once as a single view-model: Register clones the given rules, shows
 * shared values (name, schedule, trigger mode, actions, triggers), and pushes edits back into
 * every clone. Property setters and the collection-change handlers both write through to
 * ConfiguredRules and raise IsDirty. Register calls Unregister first, populates state, and only
 * then attaches the change handlers, so setup itself is not seen as an edit. After registering, a
 * schedule lookup is started in the background and may replace Schedule with the server's copy.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Schedules;
using Client.Configuration.Schedules.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Configuration.Rules.RuleHandling.UI
{
    public class AggregatedRuleModel : Notifier
    {
        private readonly IScheduleService scheduleService;
        /// <summary>
        /// Rules as passed to Register; only read to decide IsNewRule for a single rule.
        /// </summary>
        private List<RuleModel> originalRules = new List<RuleModel>();

        /// <summary>
        /// Clones of the registered rules; every edit in this class is written to these, not to the
        /// originalRules entries.
        /// </summary>
        public IEnumerable<RuleModel> ConfiguredRules { get; private set; } = Enumerable.Empty<RuleModel>();

        public AggregatedRuleModel(IScheduleService scheduleService)
        {
            this.scheduleService = scheduleService;
            Actions = new ConcurrentObservableCollection<ActionModel>();
            Triggers = new ConcurrentObservableCollection<TriggerModel>();
            SelectedActions = new ObservableCollection<object>();
            SelectedTriggers = new ObservableCollection<object>();
        }
        public bool IsDirty
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ServerId ServerId
        {
            get { return Get<ServerId>(); }
            set { Set(value); }
        }

        public bool IsMultiConfiguration
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public bool IsNewRule
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Computed on demand, so edits that can change it raise its notification by hand; an empty
        /// rule set is never valid.
        /// </summary>
        public bool IsValidConfiguration
        {
            get
            {
                if (!ConfiguredRules.Any())
                {
                    return false;
                }

                return ConfiguredRules.All(r => !string.IsNullOrWhiteSpace(r.Name) &&
                                                r.Schedule != null &&
                                                r.Actions.Count() > 0 &&
                                                r.Triggers.Count() > 0);
            }
        }

        public string Name
        {
            get { return Get<string>(); }
            // In multi-configuration mode the value is only the display label and is not pushed to
            // rules. Otherwise any rule whose name differs marks the model dirty, and a null value
            // leaves each rule's name as it was.
            set
            {
                Set(value);
                if (IsMultiConfiguration)
                {
                    return;
                }

                foreach (var rule in ConfiguredRules)
                {
                    if (rule.Name != value)
                    {
                        IsDirty = true;
                    }
                    rule.Name = value ?? rule.Name;
                }

                OnPropertyChanged(nameof(IsValidConfiguration));
            }
        }

        public ConcurrentObservableCollection<TriggerModel> Triggers
        {
            get { return Get<ConcurrentObservableCollection<TriggerModel>>(); }
            private set { Set(value); }
        }

        public ConcurrentObservableCollection<ActionModel> Actions
        {
            get { return Get<ConcurrentObservableCollection<ActionModel>>(); }
            private set { Set(value); }
        }

        public ObservableCollection<object> SelectedActions
        {
            get { return Get<ObservableCollection<object>>(); }
            private set { Set(value); }
        }

        public ObservableCollection<object> SelectedTriggers
        {
            get { return Get<ObservableCollection<object>>(); }
            private set { Set(value); }
        }

        public ScheduleModel Schedule
        {
            get { return Get<ScheduleModel>(); }
            // A non-null value marks dirty when a rule's schedule Id differs or the schedule is
            // not yet saved; null leaves every rule's schedule untouched. Rules are updated before
            // the stored value is set.
            set
            {
                foreach (var rule in ConfiguredRules)
                {
                    if (value is not null)
                    {
                        if (rule.Schedule?.Id != value.Id ||
                            value.IsNewDatabaseModel())
                        {
                            IsDirty = true;
                        }
                    }
                    rule.Schedule = value ?? rule.Schedule;
                }
                Set(value);
            }
        }

        public bool? RequireAllTriggers
        {
            get { return Get<bool?>(); }
            // Null leaves each rule's flag unchanged and never marks dirty; a concrete value
            // overwrites every rule and marks dirty if any rule differed.
            set
            {
                Set(value);
                foreach (var rule in ConfiguredRules)
                {
                    if (value.HasValue && rule.RequireAllTriggers != value.Value)
                    {
                        IsDirty = true;
                    }
                    rule.RequireAllTriggers = value ?? rule.RequireAllTriggers;
                }
            }
        }

        public void Register(IEnumerable<RuleModel> originalRules)
        {
            // Detaches handlers and clears state left from a previous registration before anything
            // new is added.
            Unregister();

            this.originalRules = originalRules.ToList();
            ConfiguredRules = this.originalRules.Select(r => (RuleModel)r.Clone()).ToList();

            ServerId = originalRules.FirstOrDefault()?.ServerId ?? ServerId.Empty;
            // Set by name bypasses the Schedule and RequireAllTriggers setters, so loading does
            // not write to the rules or mark dirty.
            Set(AggregatedRuleModelHelper.GetCommonScheduleFromRules(ConfiguredRules), nameof(Schedule));
            Set(AggregatedRuleModelHelper.GetCommonRequireAllTriggers(ConfiguredRules), nameof(RequireAllTriggers));

            if (ConfiguredRules.Count() == 1)
            {
                var singleRule = ConfiguredRules.Single();
                var originalRule = this.originalRules.Single();

                IsMultiConfiguration = false;
                IsNewRule = originalRule.IsNewDatabaseModel();
                Set(singleRule.Name, nameof(Name));
                // With one rule the UI collections become that clone's own collections, so edits
                // land on it directly without propagation.
                Actions = singleRule.Actions;
                Triggers = singleRule.Triggers;
            }
            else
            {
                IsMultiConfiguration = true;
                IsNewRule = false;

                // For two rules named A and B this gives "Editing 2 rules: A, B".
                string name = $"Editing {ConfiguredRules.Count()} rules: {string.Join(", ", ConfiguredRules.Select(r => r.Name))}";
                Set(name, nameof(Name));
                // Filled before the handlers below are attached, so these additions neither mark
                // dirty nor copy items into the rules.
                Actions.AddRange(AggregatedRuleModelHelper.GetCommonActions(ConfiguredRules));
                Triggers.AddRange(AggregatedRuleModelHelper.GetCommonTriggers(ConfiguredRules));
            }

            // A new single rule starts dirty so it can be saved without further edits; existing or
            // multiple rules start clean.
            IsDirty = IsNewRule;
            ((System.Collections.Specialized.INotifyCollectionChanged)Actions).CollectionChanged += OnActionsCollectionChanged;
            ((System.Collections.Specialized.INotifyCollectionChanged)Triggers).CollectionChanged += OnTriggersCollectionChanged;

            // Started without awaiting; Register returns before the lookup finishes.
            TryFindingScheduleByIdAsync().CrashOnFaulted();
        }

        public void Unregister()
        {
            ((System.Collections.Specialized.INotifyCollectionChanged)Actions).CollectionChanged -= OnActionsCollectionChanged;
            ((System.Collections.Specialized.INotifyCollectionChanged)Triggers).CollectionChanged -= OnTriggersCollectionChanged;
            Actions.Clear();
            Triggers.Clear();
            SelectedActions.Clear();
            SelectedTriggers.Clear();
            originalRules.Clear();
            
            ConfiguredRules = Enumerable.Empty<RuleModel>();
            IsMultiConfiguration = false;
            IsNewRule = false;

            // Set by name skips the setters, which would otherwise loop over ConfiguredRules.
            Set<ScheduleModel>(null, nameof(Schedule));
            Set<bool?>(null, nameof(RequireAllTriggers));
            Set(string.Empty, nameof(Name));

            IsDirty = false;
        }

        /// <summary>
        /// Copies server-side status onto clones matched by both Id and ServerId; rules without an
        /// Id are skipped and IsDirty is not touched.
        /// </summary>
        public void RefreshConfiguredRuleMetadata(IEnumerable<RuleModel> updatedRules)
        {
            if (updatedRules is null)
                return;

            foreach (var updatedRule in updatedRules.Where(r => r.Id.HasValue))
            {
                var configuredRule = ConfiguredRules.FirstOrDefault(rule => rule.Id == updatedRule.Id &&
                                                                            rule.ServerId == updatedRule.ServerId);

                if (configuredRule is not null)
                {
                    configuredRule.Version = updatedRule.Version;
                    configuredRule.IsEnabled = updatedRule.IsEnabled;
                    configuredRule.BadConfiguration = updatedRule.BadConfiguration;
                    configuredRule.CanBeEnabled = updatedRule.CanBeEnabled;
                }
            }
        }

        /// <summary>
        /// For every rule, drops its unsaved actions and triggers and re-adds the unsaved items
        /// currently in the aggregate lists, so each rule ends with the same shared new instances.
        /// Example: a rule holding unsaved X and Y while the aggregate list holds only X ends with
        /// X alone among its unsaved items.
        /// </summary>
        public void RestoreAggregatedItemRelationships()
        {
            if (!IsMultiConfiguration)
            {
                return;
            }

            var newActions = Actions.Where(action => action.IsNewDatabaseModel()).ToList();
            var newTriggers = Triggers.Where(trigger => trigger.IsNewDatabaseModel()).ToList();

            foreach (var rule in ConfiguredRules)
            {
                foreach (var newAction in rule.Actions.Where(action => action.IsNewDatabaseModel()).ToList())
                {
                    rule.Actions.Remove(newAction);
                }

                foreach (var newTrigger in rule.Triggers.Where(trigger => trigger.IsNewDatabaseModel()).ToList())
                {
                    rule.Triggers.Remove(newTrigger);
                }

                rule.Actions.AddRange(newActions);
                rule.Triggers.AddRange(newTriggers);
            }
        }

        private async Task TryFindingScheduleByIdAsync()
        {
            // Nothing to look up for a schedule without an Id.
            if (Schedule?.Id == null)
            {
                return;
            }

            // Always and Never schedules are not fetched from the service.
            if (Schedule.ScheduleType == ScheduleType.Always ||
                Schedule.ScheduleType == ScheduleType.Never)
            {
                return;
            }

            var schedule = await scheduleService.FindByIdAsync(System.Windows.Application.Current.MainWindow, ServerId, Schedule.Id);

            // The result is applied only if Schedule still has the same Id and server after the
            // await, since it may have been changed or cleared meanwhile; assigning through the
            // setter writes it to every rule.
            if (schedule is not null && schedule.Id == Schedule?.Id && Schedule?.ServerId is ServerId currentServerId && schedule.ServerId == currentServerId)
            {
                Schedule = schedule;
            }
        }

        private void OnActionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change marks dirty, including in single-rule mode and for Replace, Move or
            // Reset, which are not propagated.
            IsDirty = true;

            if (!IsMultiConfiguration ||
                (e.Action != NotifyCollectionChangedAction.Add && e.Action != NotifyCollectionChangedAction.Remove))
            {
                // This early return also skips the IsValidConfiguration notification at the end.
                return;
            }

            if (e.NewItems != null)
            {
                // Added instances are shared: the same object goes into every rule that does not
                // already hold it.
                foreach (var action in e.NewItems.Cast<ActionModel>())
                {
                    foreach (var rule in ConfiguredRules)
                    {
                        if (!rule.Actions.Contains(action))
                        {
                            rule.Actions.Add(action);
                        }
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (var oldAction in e.OldItems.Cast<ActionModel>())
                {
                    foreach (var rule in ConfiguredRules)
                    {
                        // Unsaved actions are removed from each rule by reference, as the same
                        // instance was added to all of them.
                        if (oldAction.IsNewDatabaseModel())
                        {
                            rule.Actions.Remove(oldAction);
                            continue;
                        }

                        // Saved actions in each rule are separate objects, so they are matched by
                        // ActionType and Description; every match in a rule is removed, duplicates
                        // included.
                        var description = oldAction.Description;
                        foreach (var matchingAction in rule.Actions
                            .Where(a => !a.IsNewDatabaseModel() &&
                                        a.ActionType == oldAction.ActionType &&
                                        a.Description == description)
                            .ToList())
                        {
                            rule.Actions.Remove(matchingAction);
                        }
                    }
                }
            }

            OnPropertyChanged(nameof(IsValidConfiguration));
        }

        /// <summary>
        /// Mirrors OnActionsCollectionChanged for triggers: marks dirty, shares added triggers
        /// across all rules, removes unsaved ones by reference and saved ones by TriggerType and
        /// Description.
        /// </summary>
        private void OnTriggersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsDirty = true;

            if (!IsMultiConfiguration ||
                (e.Action != NotifyCollectionChangedAction.Add && e.Action != NotifyCollectionChangedAction.Remove))
            {
                return;
            }

            if (e.NewItems != null)
            {
                foreach (var trigger in e.NewItems.Cast<TriggerModel>())
                {
                    foreach (var rule in ConfiguredRules)
                    {
                        if (!rule.Triggers.Contains(trigger))
                        {
                            rule.Triggers.Add(trigger);
                        }
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (var oldTrigger in e.OldItems.Cast<TriggerModel>())
                {
                    foreach (var rule in ConfiguredRules)
                    {
                        if (oldTrigger.IsNewDatabaseModel())
                        {
                            rule.Triggers.Remove(oldTrigger);
                            continue;
                        }

                        var description = oldTrigger.Description;
                        foreach (var matchingTrigger in rule.Triggers
                            .Where(t => !t.IsNewDatabaseModel() &&
                                        t.TriggerType == oldTrigger.TriggerType &&
                                        t.Description == description)
                            .ToList())
                        {
                            rule.Triggers.Remove(matchingTrigger);
                        }
                    }
                }
            }

            OnPropertyChanged(nameof(IsValidConfiguration));
        }
    }

}
