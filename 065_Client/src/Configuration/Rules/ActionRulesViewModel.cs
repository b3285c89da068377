/*
 * Backs the action rules configuration page. It loads the selected server's rules, trigger and
 * action capabilities and schedules, keeps Rules in step with server results, and drives one
 * shared AggregatedRuleModel that the trigger, schedule and action page view models all edit.
 * Selection changes are handled in a deferred dispatcher callback guarded by
 * ignoreSelectionEvents. Selecting, adding, copying and leaving the page all ask
 * HandleUnsavedChangesWarning first. New and copied rules sit in Rules as unsaved entries, tracked
 * by currentTemporaryRule, until a save replaces them. Handlers are attached in OnLoadedAsync and
 * detached in OnUnloaded.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Text;
using Client.Application.Alarms;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.ArrangeButtons;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.RuleHandling;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI;
using Client.Configuration.Rules.RuleHandling.UI.Actions;
using Client.Configuration.Rules.RuleHandling.UI.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual;
using Client.Configuration.Rules.Scheduling;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Diagnostics;

using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.RuleHandling.Triggers;
using System.Threading;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.ServiceModel.Channels;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common;

namespace Client.Configuration.Rules
{
    /// <summary>
    /// Configuration item for the list of action rules and the detail editor of the rules selected
    /// in it.
    /// </summary>
    public class ActionRulesViewModel : RecordingConfigurationItemBase
    {
        /// <summary>
        /// Fetches, updates, removes and enables rules, and raises RulesUpdated when rules change.
        /// </summary>
        private readonly IRuleService ruleService;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private readonly IProgressService progressService;
        private readonly IButtonConfigurationService buttonConfigurationService;
        private readonly IAlarmFacade alarmFacade;
        private readonly IArrangeButtonService arrangeButtonService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// While true, SelectedRules_CollectionChanged only requeries commands and skips selection
        /// handling. Every block that sets it resets it in a finally.
        /// </summary>
        private bool ignoreSelectionEvents;
        /// <summary>
        /// The unsaved RuleModel added to Rules by AddNewRule or CopyRuleAsync, so that cancel,
        /// discard or a successful save can take it out of the list again.
        /// </summary>
        private RuleModel currentTemporaryRule;
        /// <summary>
        /// Cancels a running RefreshAsync when a new refresh starts or the page unloads. It is null
        /// after OnUnloaded or after switching to no server, and every use tolerates null.
        /// </summary>
        private CancellationTokenSource refreshAsyncCts = new CancellationTokenSource();
        public ActionRulesViewModel(IRuleService ruleService, IDispatcherService dispatcherService, IConfigServerSelectionControlViewModel serverSelectionControlViewModel, IProgressService progressService, IButtonConfigurationService buttonConfigurationService, IAlarmFacade alarmFacade, IArrangeButtonService arrangeButtonService, ICameraCacheService cameraCacheService, ITriggerPageViewModel triggerPageViewModel, ISchedulePageViewModel schedulePageViewModel, IActionPageViewModel actionPageViewModel, Func<AggregatedRuleModel> detailedViewModelProvider, IServerInformationService serverInformationService, IViewService viewService) : base(viewService)
        {
            this.ruleService = ruleService;
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;
            this.progressService = progressService;
            this.buttonConfigurationService = buttonConfigurationService;
            this.alarmFacade = alarmFacade;
            this.arrangeButtonService = arrangeButtonService;
            this.cameraCacheService = cameraCacheService;
            this.serverInformationService = serverInformationService;
            TriggerPageViewModel = triggerPageViewModel;
            SchedulePageViewModel = schedulePageViewModel;
            ActionPageViewModel = actionPageViewModel;

            // One AggregatedRuleModel instance is shared with all three page view models, so an
            // edit on any page shows up in DetailViewRule.IsDirty here.
            DetailViewRule = detailedViewModelProvider();
            TriggerPageViewModel.Rule = DetailViewRule;
            SchedulePageViewModel.Rule = DetailViewRule;
            ActionPageViewModel.Rule = DetailViewRule;

            ServerSelectionViewModel = serverSelectionControlViewModel;
            // Only users whose permissions allow system management may choose a server in the
            // selector (see HasAccess).
            ServerSelectionViewModel.HasPermission = HasAccess;

            Rules = new ConcurrentObservableCollection<RuleModel>();
            SelectedRules = new ObservableCollection<object>();

            // The validator registered for RuleName rejects an empty or null name, and Validate()
            // in the save command's CanExecute depends on it.
            NotEmptyOrNullStringValidationRule ruleName = new NotEmptyOrNullStringValidationRule(Client.Properties.Resources.ValidationRuleMessage_EnterName);
            RegisterValidators(() => RuleName, ruleName);

            // A new rule can only be added while the selected server is connected.
            NewRuleCommand = new RelayCommand(AddNewRule, () => serverInformationService.IsConnected(serverSelectionControlViewModel.SelectedServerId));
            // Copy is allowed only for exactly one selected rule that already exists on the
            // server, so a new unsaved rule cannot be copied.
            CopyRuleCommand = new RelayCommandAsync(CopyRuleAsync, () => SelectedRules.Count == 1 
                                                                         && serverInformationService.IsConnected(serverSelectionControlViewModel.SelectedServerId) 
                                                                         && !(SelectedRules.OfType<RuleModel>().FirstOrDefault()?.IsNewDatabaseModel() ?? false));
            // Cancel is enabled for any unsaved new rule, even when it is clean, so that it can be
            // discarded, and for an existing rule only after it has been edited.
            CancelCommand = new RelayCommand(CancelOrResetEdit, () => DetailViewRule.IsDirty || DetailViewRule.IsNewRule);
            // Removal needs at least one selected rule and a connected server. New unsaved rules
            // in the selection are removed locally in RemoveRuleAsync.
            RemoveRuleCommand = new RelayCommandAsync(RemoveRuleAsync, () => SelectedRules.Count > 0 && serverInformationService.IsConnected(serverSelectionControlViewModel.SelectedServerId));
            // The command parameter is the rule whose check box was toggled; a parameter that is
            // not a RuleModel becomes null and ToggleIsEnabledAsync ignores it.
            ToggleIsEnabledCommand = new RelayCommandAsync(o => ToggleIsEnabledAsync(o as RuleModel));
            // Saving needs a valid, validated and edited detail view, no selected rule still being
            // sent to the server, and a connected server. The server checked is the detail view's
            // own server, not the one in the selector.
            SaveRuleCommand = new RelayCommandAsync(SaveRuleAsync, () => DetailViewRule.IsValidConfiguration && Validate()
                                                                         && DetailViewRule.IsDirty && !SelectedRules.Cast<RuleModel>().Any(r => r.IsUpdating)
                                                                         && serverInformationService.IsConnected(DetailViewRule.ServerId));
        }

        // Occurs once the fetching of rules list is finished
        private event System.EventHandler RulesFetched;

        public override string HelpTopic => "action-rules";

        public override string AutomationId => "action_rules_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.ActionRules;

        public override string Title => Client.Properties.Resources.Configuration_Title_AdvancedRules;

        public override string ToolTip => Client.Properties.Resources.Configuration_ActionRules_Infotext;

        public override ConfigureItemId NavigationId => ConfigureItemId.ActionRules;

        public ServerId SelectedServerId => ServerSelectionViewModel.SelectedServerId;

        public ICommand CopyRuleCommand { get; }

        public ICommand RemoveRuleCommand { get; }

        public ICommand NewRuleCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand ToggleIsEnabledCommand { get; }

        public ICommand SaveRuleCommand { get; }

        public IConcurrentObservableCollection<RuleModel> Rules
        {
            get => Get<IConcurrentObservableCollection<RuleModel>>(nameof(Rules));
            set => Set(value, nameof(Rules));
        }

        /// <summary>
        /// Snapshot of the selection that was last applied to the detail view. It serves as the
        /// "from" side when a selection change is compared, reverted or warned about.
        /// </summary>
        public ObservableCollection<object> PreviousSelectedRules
        {
            get => Get<ObservableCollection<object>>(nameof(PreviousSelectedRules));
            private set => Set(value, nameof(PreviousSelectedRules));
        }

        public ObservableCollection<object> SelectedRules
        {
            get => Get<ObservableCollection<object>>(nameof(SelectedRules));
            set
            {
                // Before the collection is replaced, its current contents are copied into
                // PreviousSelectedRules, so the old selection stays available after the swap.
                var selectedRules = Get<ObservableCollection<object>>(nameof(SelectedRules));

                if (selectedRules != null)
                {
                    PreviousSelectedRules = new ObservableCollection<object>(selectedRules);
                }

                Set(value, nameof(SelectedRules));
            }
        }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value);
        }

        public bool IsDetailViewCollapsed
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Computed on each read, so it only refreshes in the view when IsSelectedServerConnected
        /// change notifications are raised after loading, server switches and connection changes.
        /// </summary>
        public bool IsSelectedServerConnected => serverInformationService.IsConnected(SelectedServerId);

        public AggregatedRuleModel DetailViewRule { get; }

        /// <summary>
        /// Passes straight through to DetailViewRule.Name. It exists so that the name validator has
        /// a property of this view model to check. DetailViewRule_PropertyChanged raises its change
        /// notification.
        /// </summary>
        public string RuleName
        {
            get => DetailViewRule.Name;
            set => DetailViewRule.Name = value;
        }

        public ITriggerPageViewModel TriggerPageViewModel { get; }

        public ISchedulePageViewModel SchedulePageViewModel { get; }

        public IActionPageViewModel ActionPageViewModel { get; }

        /// <summary>
        /// True while RefreshAsync runs. OnCameraCacheFlushed reads it to decide whether to
        /// reevaluate bad rules now or after the fetch.
        /// </summary>
        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        #region Events handling

        /// <summary>
        /// Attaches every handler that OnUnloaded detaches, points the detail view at the selected
        /// server, and loads rules only when a server is selected.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // Reset in case it was left set when the page was last shown.
            ignoreSelectionEvents = false;
            DetailViewRule.ServerId = SelectedServerId;
            IsDetailViewCollapsed = false;

            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnServerConnectionStateChanged;
            ruleService.RulesUpdated += OnRulesUpdated;
            SelectedRules.CollectionChanged += SelectedRules_CollectionChanged;
            DetailViewRule.PropertyChanged += DetailViewRule_PropertyChanged;

            // Detaches any earlier cache handlers first, so loading the page again never
            // subscribes twice.
            SubscribeToCameraCacheFlushEventIfNeeded();

            if (SelectedServerId != ServerId.Empty)
            {
                await RefreshAsync();
            }

            // Raised even when no refresh ran, so the view reads the connection state for the
            // current server.
            OnPropertyChanged(nameof(IsSelectedServerConnected));
        }

        /// <summary>
        /// Mirrors OnLoadedAsync. The handlers are detached before SelectedRules is cleared, so the
        /// clear does not start deferred selection processing on an unloaded page.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnServerConnectionStateChanged;
            cameraCacheService.FlushPerformed -= OnCameraCacheFlushed;
            RulesFetched -= OnRulesFetched;
            ruleService.RulesUpdated -= OnRulesUpdated;
            SelectedRules.CollectionChanged -= SelectedRules_CollectionChanged;
            DetailViewRule.PropertyChanged -= DetailViewRule_PropertyChanged;
            // Cancels any fetch still running, and dropping the source makes the next RefreshAsync
            // create a fresh one.
            refreshAsyncCts?.Cancel();
            refreshAsyncCts?.Dispose();
            refreshAsyncCts = null;
            SelectedRules.Clear();
            DetailViewRule.Unregister(); // Important to unregister also on Close

            ignoreSelectionEvents = false;
        }

        /// <summary>
        /// Wraps the synchronous check; a result of false keeps the user on this page.
        /// </summary>
        public override Task<bool> OnNavigatingFromAsync(bool isForced = false)
        {
            return Task.FromResult(OnNavigatingFrom(isForced));
        }

        public override Task<bool> OnTabRemovingAsync(bool isForced = false)
        {
            return Task.FromResult(OnTabRemoving(isForced));
        }

        /// <summary>
        /// A forced navigation always proceeds. Otherwise, with unsaved edits, the user must
        /// confirm leaving, and answering Yes discards the edits.
        /// </summary>
        public bool OnNavigatingFrom(bool isForced = false)
        {
            if (isForced)
            {
                return true;
            }

            return HandleUnsavedChangesWarning(true);
        }

        public bool OnTabRemoving(bool isForced = false)
        {
            if (isForced)
            {
                return true;
            }

            return HandleUnsavedChangesWarning(true);
        }

        /// <summary>
        /// Used as the server selector's permission filter, so only servers where the user can
        /// manage the system are offered.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        /// <summary>
        /// The first change in a burst of collection events schedules one deferred pass at
        /// ContextIdle priority and sets ignoreSelectionEvents, so later events in the same burst
        /// only requery commands. The deferred pass then reads the final SelectedRules, not the
        /// state of any single event.
        /// </summary>
        private void SelectedRules_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();

            if (ignoreSelectionEvents) return;

            // Captured now, before the deferred pass runs, so the comparison and a possible revert
            // use the selection that was in effect before this burst.
            var previousRules = PreviousSelectedRules?.Cast<RuleModel>().ToList() ?? new List<RuleModel>();
            ignoreSelectionEvents = true;

            // Use BeginInvoke to defer heavy processing and avoid WPF grid internal issues
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                try
                {
                    var selectedRules = SelectedRules.Cast<RuleModel>().ToList();

                    // Deselecting an unsaved new rule only clears the detail view, without a
                    // warning and without touching the list.
                    if (DetailViewRule.IsNewRule && selectedRules.Count == 0)
                    {
                        DetailViewRule.Unregister();
                        return;
                    }

                    // Skip processing if selections are equal (can happen during deferred events)
                    if (SelectionsAreEqual(previousRules, selectedRules))
                    {
                        return;
                    }

                    // When the user keeps the current edit, the old selection is put back.
                    // Otherwise HandleUnsavedChangesWarning has already discarded any temporary
                    // rule, and the new selection is applied.
                    if (!HandleUnsavedChangesWarning())
                    {
                        RevertSelectionAndPreserveDirtyState(previousRules);
                        return;
                    }

                    ApplyNewSelection(selectedRules);
                }
                finally
                {
                    ignoreSelectionEvents = false;
                    CommandManager.InvalidateRequerySuggested();
                }
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Puts back the previous selection without re-registering the detail view, so the edited
        /// models and their dirty state stay as they were. It is scheduled at Loaded priority,
        /// which is higher than ContextIdle.
        /// </summary>
        private void RevertSelectionAndPreserveDirtyState(List<RuleModel> previousRules)
        {
            // Defer the selection revert to avoid WPF grid internal re-selection conflicts
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                try
                {
                    ignoreSelectionEvents = true;

                    // Rebuilt item by item on the existing collection so that handlers attached to
                    // SelectedRules stay attached; ignoreSelectionEvents keeps these adds from
                    // starting another selection pass.
                    SelectedRules.Clear();
                    foreach (var rule in previousRules)
                    {
                        SelectedRules.Add(rule);
                    }

                    // Don't call DetailViewRule.Register() during revert - it unregisters
                    // non-editable rules first, which destroys the dirty state.
                    // PreviousSelectedRules should retain the dirty rules so that when the user
                    // eventually clicks a clean rule, HandleUnsavedChangesWarning sees the dirty
                    // rule in PreviousSelectedRules and prompts for unsaved changes.
                    PreviousSelectedRules = new ObservableCollection<object>(previousRules);
                    IsDetailViewCollapsed = false;
                }
                finally
                {
                    ignoreSelectionEvents = false;
                    CommandManager.InvalidateRequerySuggested();
                }
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Records the selection as the new baseline and loads it into the detail view. With an
        /// empty selection the detail view is cleared instead.
        /// </summary>
        private void ApplyNewSelection(List<RuleModel> newSelection)
        {
            PreviousSelectedRules = new ObservableCollection<object>(newSelection.Cast<object>());

            if (newSelection.Count > 0)
            {
                DetailViewRule.Register(newSelection);
            }
            else
            {
                DetailViewRule.Unregister();
            }
        }

        /// <summary>
        /// Compares by object identity and ignores order. For example [A, B] and [B, A] are equal.
        /// [A, A] and [A, B] have the same count and every item of the first is in the second, but
        /// B is missing from the first, so they are not equal.
        /// </summary>
        private bool SelectionsAreEqual(List<RuleModel> selection1, List<RuleModel> selection2)
        {
            return selection1.Count == selection2.Count &&
                   selection1.All(s1 => selection2.Any(s2 => ReferenceEquals(s1, s2))) &&
                   selection2.All(s2 => selection1.Any(s1 => ReferenceEquals(s1, s2)));
        }

        /// <summary>
        /// Detaches both handlers first, so repeated calls leave at most one subscription. The
        /// flush handler is attached only when the selected server's camera cache has not yet been
        /// flushed.
        /// </summary>
        private void SubscribeToCameraCacheFlushEventIfNeeded()
        {
            cameraCacheService.FlushPerformed -= OnCameraCacheFlushed;
            RulesFetched -= OnRulesFetched;

            if (!cameraCacheService.IsServerFlushed(SelectedServerId))
            {
                cameraCacheService.FlushPerformed += OnCameraCacheFlushed;
            }
        }

        /// <summary>
        /// Flushes of other servers are ignored. For the selected server the handler detaches
        /// itself, so it fires only once per subscription.
        /// </summary>
        private void OnCameraCacheFlushed(object sender, FlushPerformedEventArgs e)
        {
            if (e.ServerId != SelectedServerId)
            {
                return;
            }

            cameraCacheService.FlushPerformed -= OnCameraCacheFlushed;

            // During a fetch Rules is incomplete, so the check waits for RulesFetched. Otherwise
            // it runs at once.
            if (IsLoading)
            {
                RulesFetched += OnRulesFetched;
            }
            else
            {
                ReevaluateBadRules();
            }
        }

        /// <summary>
        /// Detaches itself, so it runs once for the next finished fetch only.
        /// </summary>
        private void OnRulesFetched(object sender, EventArgs e)
        {
            RulesFetched -= OnRulesFetched;
            ReevaluateBadRules();
        }

        /// <summary>
        /// Refetches only when at least one listed rule has BadConfiguration set, and passes
        /// useCachedRules as true.
        /// </summary>
        private void ReevaluateBadRules()
        {
            if (Rules.Any(r => r.BadConfiguration))
            {
                RefreshAsync(true).CrashOnFaulted();
            }
        }

        /// <summary>
        /// Server-pushed changes only add or update entries; rules missing from e.Rules are kept,
        /// unlike GenerateRulesList.
        /// </summary>
        private void OnRulesUpdated(object sender, RuleModelsUpdatedEventArgs e)
        {
            UpdateRulesList(e.Rules);
        }

        /// <summary>
        /// Compares with the detail view's server rather than the previous selection, because a
        /// switch has already happened once the detail view carries the new id.
        /// </summary>
        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            //we consider if is the same server there's nothign to do
            if (DetailViewRule.ServerId == e.SelectedServerId)
            {
                return;
            }
            ChangeServerAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Offers to save pending changes first. The save runs while DetailViewRule.ServerId still
        /// names the old server, and SaveRuleAsync reads that id, so the rule goes to the server it
        /// was edited for. Only after that are the selection and detail view reset and pointed at
        /// the new server.
        /// </summary>
        private async Task ChangeServerAsync()
        {
            // The question is asked only when the save command could actually run; edits that
            // cannot be saved are dropped without a prompt.
            if (SaveRuleCommand.CanExecute(null))
            {
                var result = viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.ConfirmSaveBeforeSelectingServer, Client.Properties.Resources.Configuration_Title_AdvancedRules,
                    MessageBoxButton.YesNo, MessageBoxImage.Question,
                    UserInteractionTelemetryResources.SaveRuleChangesBeforeSelectingServer);
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    await SaveRuleAsync();
                }
            }

            SelectedRules.Clear();
            DetailViewRule.Unregister(); // Important to unregister also on Close
            DetailViewRule.ServerId = SelectedServerId;

            // With no server selected, only the pending fetch is cancelled; Rules still holds
            // whatever it had.
            if (SelectedServerId == ServerId.Empty)
            {
                await (refreshAsyncCts?.CancelAsync() ?? Task.CompletedTask);
                refreshAsyncCts?.Dispose();
                refreshAsyncCts = null;
            }
            else
            {
                SubscribeToCameraCacheFlushEventIfNeeded();
                await RefreshAsync();
            }

            OnPropertyChanged(nameof(IsSelectedServerConnected));
        }

        /// <summary>
        /// Clears Rules and reloads them from the selected server, cancelling any earlier refresh
        /// still running. Cancellation is logged, and other non-fatal errors are logged and shown
        /// to the user. RulesFetched is raised after every attempt, whether it succeeded, failed or
        /// was cancelled.
        /// </summary>
        private async Task RefreshAsync(bool useCachedRules = false)
        {
            // IsLoading is set before Rules is cleared, so OnCameraCacheFlushed waits for the
            // fetch instead of checking an empty list.
            IsLoading = true;
            Log.Debug("RefreshAsync()");
            Rules.Clear();

            try
            {
                // The earlier source is cancelled and replaced before any await that uses the
                // token, so a slower earlier refresh notices cancellation when it resumes and does
                // not overwrite the newer result.
                await (refreshAsyncCts?.CancelAsync() ?? Task.CompletedTask);
                refreshAsyncCts?.Dispose();
                refreshAsyncCts = new CancellationTokenSource();
                var cts = refreshAsyncCts.Token;
                await RefreshInternalAsync(SelectedServerId, cts, useCachedRules);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("RefreshAsync() cancelled");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to update rules: {0}", ex.Message);
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Client.Properties.Resources.RulesListDialog_GetFailed, Title,
                        MessageBoxButton.OK, MessageBoxImage.Warning,
                        UserInteractionTelemetryResources.FailedToRetrieveRules);
                });
            }
            finally
            {
                IsLoading = false;
                CommandManager.InvalidateRequerySuggested();
            }

            RulesFetched?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts the rules fetch and the capability and schedule updates together and waits for
        /// all four. A fault in any of them reaches the catch blocks in RefreshAsync, and then the
        /// rules list is not filled.
        /// </summary>
        private async Task RefreshInternalAsync(ServerId serverId, CancellationToken ct, bool useCachedRules = false)
        {
            if (serverId == ServerId.Empty)
            {
                return;
            }

            ct.ThrowIfCancellationRequested();
            Task<IEnumerable<RuleModel>> getRulesTask = ruleService.GetAllRulesAsync(serverId, ct, useCachedRules);
            Task getTriggerCapabilitiesTask = TriggerPageViewModel.UpdateTriggerCapabilitiesAsync(serverId, ct);
            Task getActionCapabilitiesTask = ActionPageViewModel.UpdateActionCapabilitiesAsync(serverId, ct);
            Task updateSchedulesTask = SchedulePageViewModel.UpdateSchedulesAsync(serverId, ct);
            await Task.WhenAll(getRulesTask, getTriggerCapabilitiesTask, getActionCapabilitiesTask, updateSchedulesTask);
            // Checked again after the wait, so a refresh cancelled during the fetch does not write
            // its results into Rules.
            ct.ThrowIfCancellationRequested();

            var rules = (await getRulesTask).ToList();
            Log.Debug($"Received rules: {rules.Select(r => r.ToDetailedString()).List()}");
            GenerateRulesList(rules);
        }

        /// <summary>
        /// Adds a clean, enabled rule with a unique name to the list and selects it directly,
        /// bypassing the deferred selection handler. It is remembered as currentTemporaryRule until
        /// it is saved or discarded.
        /// </summary>
        private void AddNewRule()
        {
            Log.Info("ControlEvent - Execute new rule");

            // Asked before the new rule is created, so declining leaves the list untouched.
            if (!HandleUnsavedChangesWarning())
            {
                return;
            }

            var uniqueName = Rules.Select(existingRule => existingRule.Name).GetUniqueNameWithoutParenthesis(Client.Properties.Resources.RulesListDialog_UniqueNamePrefix);
            var newRule = new RuleModel(null, null, SelectedServerId) { Name = uniqueName, IsEnabled = true };

            ignoreSelectionEvents = true;

            try
            {
                Rules.Add(newRule);
                SelectedRules.Clear();
                SelectedRules.Add(newRule);
                PreviousSelectedRules = new ObservableCollection<object> { newRule };
                DetailViewRule.Register(new List<RuleModel> { newRule });
                // New rules start with the always-active schedule option checked on the schedule
                // page.
                SchedulePageViewModel.IsAlwaysChecked = true;
                IsDetailViewCollapsed = false;
                currentTemporaryRule = newRule;
            }
            finally
            {
                ignoreSelectionEvents = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Duplicates the single selected rule as a new unsaved rule. The name is made unique and
        /// no longer than 64 characters, manual-trigger button bindings are copied, and alarm
        /// procedures are duplicated on the server. If the alarm procedure copy fails, nothing is
        /// added to the list.
        /// </summary>
        private async Task CopyRuleAsync()
        {
            if (SelectedRules.FirstOrDefault() is not RuleModel ruleModel || ruleModel.Copy() is not RuleModel copiedRule)
            {
                return;
            }

            if (!HandleUnsavedChangesWarning())
            {
                return;
            }

            Log.Info($"ControlEvent - Execute copy rule: {ruleModel}");

            // The names are copied into a list because LimitUniqueName may add shortened
            // candidates to it.
            var existingNames = Rules.Select(existingRule => existingRule.Name).ToList();
            var uniqueName = existingNames.GetUniqueName(copiedRule.Name);
            copiedRule.Name = LimitUniqueName(uniqueName, copiedRule.Name, existingNames);

            SetButtonBindingsOnManualTrigger(copiedRule);

            if (!await TrySetAlarmProcedureIdAsync(copiedRule))
            {
                return;
            }

            ignoreSelectionEvents = true;

            try
            {
                Rules.Add(copiedRule);
                SelectedRules.Clear();
                SelectedRules.Add(copiedRule);
                PreviousSelectedRules = new ObservableCollection<object> { copiedRule };
                DetailViewRule.Register(new List<RuleModel> { copiedRule });
                IsDetailViewCollapsed = false;
                currentTemporaryRule = copiedRule;
            }
            finally
            {
                ignoreSelectionEvents = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Returns true when the caller may go ahead and drop the current edit. Leaving the page
        /// asks a plain Yes/No. Otherwise a savable edit gets Yes (save and stay), No (discard and
        /// proceed) or Cancel (stay). An edit that cannot be saved gets Yes (discard and proceed)
        /// or No (stay).
        /// </summary>
        private bool HandleUnsavedChangesWarning(bool isLeaving = false)
        {
            // A clean detail view never prompts.
            if (!DetailViewRule.IsDirty)
            {
                return true;
            }

            if (isLeaving)
            {
                return viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.ActionRulesView_PageLeaving_UnsavedWarning, Client.Properties.Resources.Configuration_Title_AdvancedRules, MessageBoxButton.YesNo,
                    MessageBoxImage.Question, UserInteractionTelemetryResources.SaveRuleChangesBeforeLeaving) == MessageBoxResult.Yes;
            }
           
            if (SaveRuleCommand.CanExecute(null))
            {
                var result = viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.ActionRulesView_Selecting_SaveBefore, Client.Properties.Resources.Configuration_Title_AdvancedRules, MessageBoxButton.YesNoCancel,
                  MessageBoxImage.Question, UserInteractionTelemetryResources.SaveRuleChangesBeforeSelecting);
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        // SaveRuleCommand runs SaveRuleAsync without being awaited here, so the
                        // save completes later.
                        SaveRuleCommand.Execute(null);
                        return false; // Return false to prevent selection change, save operation will handle revert on failure
                    case MessageBoxResult.No:
                        DiscardCurrentEditForSelectionChange();
                        return true;
                    default:
                        return false;
                }
            }
            else
            {
                var result = viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.ActionRulesView_Selecting_UnsavedWarning, Client.Properties.Resources.Configuration_Title_AdvancedRules,
                    MessageBoxButton.YesNo, MessageBoxImage.Question,
                    UserInteractionTelemetryResources.SaveRuleChangesBeforeSelecting);

                if (result != MessageBoxResult.Yes)
                {
                    return false;
                }

                DiscardCurrentEditForSelectionChange();
                return true;
            }
        }

        /// <summary>
        /// Discarding here only removes an unsaved new rule from the list. The detail view is
        /// reloaded afterwards by whichever selection the caller applies.
        /// </summary>
        private void DiscardCurrentEditForSelectionChange()
        {
            ignoreSelectionEvents = true;
            try
            {
                RemoveTemporaryRulesIfNeeded();
            }
            finally
            {
                ignoreSelectionEvents = false;
            }
        }

        /// <summary>
        /// Does nothing for existing rules, or when no temporary rule is tracked.
        /// </summary>
        private void RemoveTemporaryRulesIfNeeded()
        {
            if (DetailViewRule.IsNewRule && currentTemporaryRule != null)
            {
                Rules.Remove(currentTemporaryRule);
                currentTemporaryRule = null;
            }
        }

        // Rule name max length is limited, so the unique name is shortened to fit
        private static string LimitUniqueName(string uniqueName, string originalName, IList<string> existingNames)
        {
            // Example: uniqueName has 70 characters and originalName 67. The difference is 6, so
            // the first 67 - 6 - 4 = 57 characters plus "..." give a 60-character base. That base
            // is made unique against the list, and the method recurses while the result is still
            // over 64.
            var lengthDifference = uniqueName.Length - 64;
            if (lengthDifference <= 0)
            {
                return uniqueName;
            }

            var shortenedOriginalName = originalName[..(originalName.Length - lengthDifference - 4)] + "...";
            // The shortened base is added to the names so that GetUniqueName treats the bare base
            // as taken.
            existingNames.Add(shortenedOriginalName);
            uniqueName = existingNames.GetUniqueName(shortenedOriginalName);
            return uniqueName.Length > 64 ? LimitUniqueName(uniqueName, shortenedOriginalName, existingNames) : uniqueName;
        }

        /// <summary>
        /// After confirmation, unsaved new rules in the selection are dropped locally. Any
        /// remaining selected rules are removed on the server behind a progress dialog, and the
        /// list is rebuilt from the rules the server returns.
        /// </summary>
        private async Task RemoveRuleAsync()
        {
            Asserter.Requires(SelectedRules != null);
            Asserter.Requires(SelectedRules.Count > 0);
            Log.Info("ControlEvent - Execute remove rule");

            var result = viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Client.Properties.Resources.RulesListDialog_Remove), Title, MessageBoxButton.YesNo, MessageBoxImage.Warning,
               UserInteractionTelemetryResources.RemoveRule);

            if (result == MessageBoxResult.Yes)
            {
                // The filtered list is materialized first because the loop removes items from
                // SelectedRules.
                foreach (var ruleModel in SelectedRules.Cast<RuleModel>().Where(r => r.IsNewDatabaseModel()).ToList())
                {
                    SelectedRules.Remove(ruleModel);
                    Rules.Remove(ruleModel);
                }

                // When the selection held only unsaved rules, no server call is needed.
                if (SelectedRules.Count <= 0)
                {
                    return;
                }

                await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
                    {
                        model.Title = Client.Properties.Resources.Rules_Title;
                        model.Message = Client.Properties.Resources.Rules_Remove;
                        model.AddErrorMessage<Exception>(Client.Properties.Resources.Rules_Failed_Remove);

                        var remainingRules = await ruleService.RemoveRulesAsync(SelectedRules.Cast<RuleModel>().Where(r => !r.IsNewDatabaseModel()).ToList(), SelectedServerId, ct);

                        // A null result leaves the list and the detail view as they were.
                        if (remainingRules is null)
                        {
                            return;
                        }

                        GenerateRulesList(remainingRules);

                        // The detail view is cleared only if one of the rules it was showing is no
                        // longer in the list.
                        if (!DetailViewRule.IsNewRule && DetailViewRule.ConfiguredRules.Any(cr => !Rules.Any(r => cr.Id == r.Id)))
                        {
                            DetailViewRule.Unregister();
                            SelectedRules.Clear();
                        }
                        CommandManager.InvalidateRequerySuggested();
                    },
                    UserInteractionTelemetryResources.RemoveRule);
            }
        }

        /// <summary>
        /// Full reconciliation. Listed rules that have an Id but no match by Id and server in the
        /// incoming set are removed. Rules without an Id, such as an unsaved temporary rule, are
        /// kept. Everything else is then added or updated. A null input leaves Rules unchanged,
        /// while an empty one removes every rule that has an Id.
        /// </summary>
        private void GenerateRulesList(IEnumerable<RuleModel> rules)
        {
            if (rules == null)
            {
                return;
            }

            // Remove
            foreach (var ruleToRemove in Rules.Where(rule => rule.Id.HasValue && !rules.Any(r => r.Id == rule.Id && r.ServerId == rule.ServerId)))
            {
                Log.Debug("Remove RuleModel {0}", ruleToRemove);
                Rules.Remove(ruleToRemove);
            }

            UpdateRulesList(rules);
        }

        /// <summary>
        /// Adds or updates without removing anything. An existing entry is matched on Id and
        /// ServerId and updated in place with Update, so references held by the selection and the
        /// detail view stay valid. Afterwards the detail view refreshes its metadata for the
        /// configured rules.
        /// </summary>
        private void UpdateRulesList(IEnumerable<RuleModel> rules)
        {
            if (rules == null)
            {
                return;
            }

            var updatedRules = rules.ToList();

            // Add / Update / Reindex
            foreach (var rule in updatedRules)
            {
                var existingRule = Rules.FirstOrDefault(r => r.Id == rule.Id && r.ServerId == rule.ServerId);

                if (existingRule == null)
                {
                    Log.Debug("Add rule {0}", rule);
                    Rules.Add(rule);
                }
                else
                {
                    Log.Debug("Update rule {0}", rule);
                    existingRule.Update(rule);
                }
            }

            DetailViewRule.RefreshConfiguredRuleMetadata(updatedRules);
        }

        /// <summary>
        /// Takes clones of the rules about to be saved. They act as a snapshot of the user's edits
        /// that RestoreRuleDraft can copy back if the save fails. Null rules and clones that are
        /// not RuleModel are skipped.
        /// </summary>
        private static IReadOnlyList<RuleModel> CloneRuleDraft(IEnumerable<RuleModel> rules)
        {
            if (rules == null)
            {
                return new List<RuleModel>();
            }

            return rules.Select(rule => rule?.Clone() as RuleModel)
                        .Where(rule => rule != null)
                        .ToList();
        }

        /// <summary>
        /// Copies each draft onto its matching target and returns whether anything was copied. A
        /// saved draft is matched on Id and server. An unsaved draft is matched to the first target
        /// without an Id on the same server. Each target is used at most once. The draft first
        /// takes the target's Version, so the current version is kept.
        /// </summary>
        private static bool RestoreRuleDraft(IReadOnlyList<RuleModel> ruleDrafts, IList<RuleModel> rules)
        {
            if (ruleDrafts == null || rules == null)
            {
                return false;
            }

            var restoredAnyRule = false;
            var remainingRules = rules.Where(target => target != null).ToList();

            foreach (var draft in ruleDrafts.Where(rule => rule != null))
            {
                var target = draft.Id.HasValue
                    ? remainingRules.FirstOrDefault(t => t.Id == draft.Id && t.ServerId == draft.ServerId)
                    : remainingRules.FirstOrDefault(t => !t.Id.HasValue && t.ServerId == draft.ServerId);

                if (target == null)
                {
                    continue;
                }

                draft.Version = target.Version;
                target.Update(draft);
                remainingRules.Remove(target);
                restoredAnyRule = true;
            }

            return restoredAnyRule;
        }

        /// <summary>
        /// Restores the user's edits after a failed save. Only when something was restored are the
        /// detail view's item relationships rebuilt and the view marked dirty again, so Save
        /// becomes available again.
        /// </summary>
        private void RestoreDraftAfterFailedSave(IReadOnlyList<RuleModel> selectedRuleDraft)
        {
            if (RestoreRuleDraft(selectedRuleDraft, DetailViewRule.ConfiguredRules.ToList()))
            {
                DetailViewRule.RestoreAggregatedItemRelationships();
                DetailViewRule.IsDirty = true;
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Sends rules to the server, either in full or as an enabled-state change only, and marks
        /// them as updating for the length of the call. It returns false when the server reports an
        /// error code; in that case the message is shown and Rules is refetched and rebuilt.
        /// Exceptions from the update call itself propagate to the caller after the updating flags
        /// are cleared.
        /// </summary>
        private async Task<bool> UpdateRulesOnServerAsync(IEnumerable<RuleModel> rulesToUpdate, ServerId serverId, CancellationToken ct, bool updateEnabledStateOnly = false, IProgressViewModel progressViewModel = null)
        {
            // Button states on manual triggers are adjusted before sending, so they match the
            // rules' enabled states.
            SetActionButtonBindingsFromCache(rulesToUpdate);
            ShowRuleUpdateProgress(rulesToUpdate, true);

            Log.Debug($"Sending rules to RuleService: {rulesToUpdate.Select(r => r.ToDetailedString()).List()}");
            var rules = rulesToUpdate.ToList();

            RuleUpdateResultCodeDto errorCode;
            IReadOnlyList<RuleModel> createOrUpdatedRules;

            try
            {
                if (updateEnabledStateOnly)
                {
                    (errorCode, createOrUpdatedRules) = await ruleService.SetRulesEnabledStateAsync(rules, serverId, ct);
                }
                else
                {
                    (errorCode, createOrUpdatedRules) = await ruleService.UpdateRulesAsync(rules, serverId, ct);
                }
            }
            finally
            {
                ShowRuleUpdateProgress(rulesToUpdate, false);
            }

            // 0 is RuleUpdateResultCode.Success which did not work here due to differen modules
            if (errorCode != 0)
            {
                // With a progress dialog, the dialog is hidden while the warning shows, then shown
                // again with a refreshing message during the refetch.
                Log.Warn($"Failed to update rules: ({string.Join("), (", rulesToUpdate)}): {errorCode}");
                progressViewModel?.Hide();

                ShowFailedToCreateOrUpdateMessage(errorCode);

                if (progressViewModel != null)
                {
                    progressViewModel.Message = Client.Properties.Resources.Rules_Refreshing;
                }

                progressViewModel?.Show();

                IEnumerable<RuleModel> actionRules = new List<RuleModel>();
                try
                {
                    // The refetch ignores the caller's token and uses SelectedServerId. If it
                    // fails, actionRules stays empty and GenerateRulesList drops every rule that
                    // has an Id.
                    actionRules = await ruleService.GetAllRulesAsync(SelectedServerId, CancellationToken.None);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Failed to fetch rules: {ex}");
                    progressViewModel?.Hide();
                    await dispatcherService.DispatchOnUIThreadAsync(() =>
                    {
                        viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.RulesListDialog_GetFailed, Title, MessageBoxButton.OK, MessageBoxImage.Warning,
                            UserInteractionTelemetryResources.FailedToRetrieveRules);
                    });
                }

                GenerateRulesList(actionRules);

                return false;
            }

            // The updating flags of this batch were cleared in the finally above. Rules still
            // marked as updating belong to another update that is still in flight. Copying the
            // flag onto the returned model keeps their progress shown after Update.
            // SingleOrDefault throws if the server returns two rules with the same Id.
            foreach (var ruleDo in Rules.Where(rule => rule.IsUpdating))
            {
                RuleModel updatedRule = createOrUpdatedRules?.SingleOrDefault(updatedRule => updatedRule.Id == ruleDo.Id);

                if (updatedRule != null)
                {
                    updatedRule.IsUpdating = ruleDo.IsUpdating;
                }
            }

            // An enabled-state change only updates entries, while a full save also removes rules
            // that the server no longer returns.
            if (updateEnabledStateOnly)
            {
                UpdateRulesList(createOrUpdatedRules);
            }
            else
            {
                GenerateRulesList(createOrUpdatedRules);
            }

            return true;
        }

        /// <summary>
        /// For every manual trigger of a copied rule, loads the camera and map bindings of the
        /// original button, CopiedButtonId, and extends them for the copy. The
        /// IsCameraBindingsUpdated and IsMapBindingsUpdated flags are set only when there are
        /// updates. CopiedButtonId must have a value, because reading Value on an empty nullable
        /// throws.
        /// </summary>
        private void SetButtonBindingsOnManualTrigger(RuleModel copiedRule)
        {
            foreach (var manualTriggerModel in copiedRule.Triggers)
            {
                if (manualTriggerModel is ManualTriggerModel manualTrigger)
                {
                    manualTrigger.ButtonCameraBindingUpdates = ManualTriggerHelper.ConvertToButtonCameraBindingUpdate(buttonConfigurationService.GetCameraBindingsByButtonId(manualTrigger.CopiedButtonId.Value, SelectedServerId));
                    manualTrigger.ButtonCameraBindingUpdates = GetNewButtonCameraBindingUpdates(manualTrigger.ButtonCameraBindingUpdates.ToList());
                    manualTrigger.ButtonMapBindingUpdates = ManualTriggerHelper.ConvertToButtonMapBindingUpdate(buttonConfigurationService.GetMapBindingsByButtonId(manualTrigger.CopiedButtonId.Value, SelectedServerId));
                    manualTrigger.ButtonMapBindingUpdates = GetNewButtonMapBindingUpdates(manualTrigger.ButtonMapBindingUpdates.ToList());
                    manualTrigger.IsCameraBindingsUpdated = manualTrigger.ButtonCameraBindingUpdates.Any();
                    manualTrigger.IsMapBindingsUpdated = manualTrigger.ButtonMapBindingUpdates.Any();
                }
            }
        }

        /// <summary>
        /// For every alarm action carrying an AlarmProcedure, asks the server for a copy of the
        /// source procedure and points the copied action at the new Id and Version. It returns
        /// false, and the copy is abandoned, when the source id is missing or the server copy
        /// returns null.
        /// </summary>
        private async Task<bool> TrySetAlarmProcedureIdAsync(RuleModel copiedRule)
        {
            foreach (var actionModel in copiedRule.Actions)
            {
                if (actionModel is AlarmActionModel { AlarmProcedure: AlarmProcedure alarmProcedure } alarmActionModel)
                {
                    if (alarmActionModel.CopiedAlarmProcedureId == null)
                    {
                        viewService.ShowMessageBox(this, Client.Properties.Resources.AlarmProcedure_Failed_Download, Client.Properties.Resources.AlarmProcedure_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }

                    var alarmProcedureDto = await progressService.ShowProgressAsync(this, async (model, ct) =>
                        {
                            model.Title = Client.Properties.Resources.AlarmProcedure_Title;
                            model.Message = Client.Properties.Resources.AlarmProcedure_Download;
                            model.AddErrorMessage<Exception>(Client.Properties.Resources.AlarmProcedure_Failed_Download);

                            // ServerId is cast to Guid, so an action without a server id throws
                            // here.
                            return await alarmFacade.CopyAlarmProcedureAsync(new IdDto((Guid)alarmActionModel.ServerId, alarmActionModel.CopiedAlarmProcedureId.Value), CancellationToken.None);
                        });

                    if (alarmProcedureDto == null)
                    {
                        return false;
                    }

                    alarmProcedure.Id = alarmProcedureDto.Id;
                    alarmProcedure.Version = alarmProcedureDto.Version;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one new binding per map to each map update, placed by the arrange service at the
        /// next free position among the map's existing bindings. The update objects are changed in
        /// place and returned.
        /// </summary>
        private List<ButtonMapBindingUpdate> GetNewButtonMapBindingUpdates(List<ButtonMapBindingUpdate> buttonMapBindingUpdates)
        {
            foreach (var buttonMapBindingUpdate in buttonMapBindingUpdates)
            {
                var buttonMapBindingUpdateList = buttonMapBindingUpdate.Bindings.ToList();

                ButtonMapBinding newButtonMapBinding = new ButtonMapBinding(0, buttonMapBindingUpdate.MapId);

                var existingMapBindings = buttonConfigurationService.GetMapBindings(buttonMapBindingUpdate.MapId, SelectedServerId).ToList();
                arrangeButtonService.SetNextAvailablePositionOnMap(newButtonMapBinding, existingMapBindings, newButtonMapBinding.PosX, newButtonMapBinding.PosY);

                buttonMapBindingUpdateList.Add(newButtonMapBinding);
                buttonMapBindingUpdate.Bindings = buttonMapBindingUpdateList;
            }
            return buttonMapBindingUpdates;
        }

        /// <summary>
        /// Appends 0 to each update's OrderedButtonConfigurations in place and returns the same
        /// list.
        /// </summary>
        private static IEnumerable<ButtonCameraBindingUpdate> GetNewButtonCameraBindingUpdates(List<ButtonCameraBindingUpdate> buttonCameraBindingUpdates)
        {
            foreach (var buttonCameraBindingUpdate in buttonCameraBindingUpdates)
            {
                buttonCameraBindingUpdate.OrderedButtonConfigurations.Add(0);
            }

            return buttonCameraBindingUpdates;
        }

        /// <summary>
        /// Only manual triggers whose button has a positive Id are changed. When the rule is
        /// enabled, a Disabled button becomes Untoggled. When the rule is disabled, the button
        /// becomes Disabled only if no enabled rule in Rules still has a trigger for the same
        /// button Id.
        /// </summary>
        private void SetActionButtonBindingsFromCache(IEnumerable<RuleModel> rules)
        {
            foreach (var ruleModel in rules)
            {
                foreach (var trigger in ruleModel.Triggers.Where(trigger => trigger.TriggerType == TriggerType.Button)
                        .Cast<ManualTriggerModel>()
                        .Where(trigger => trigger.ButtonConfiguration.Id is > 0))
                {
                    if (ruleModel.IsEnabled && trigger.ButtonConfiguration.ButtonState == ButtonState.Disabled)
                    {
                        trigger.ButtonConfiguration.ButtonState = ButtonState.Untoggled;
                    }
                    else if (!ruleModel.IsEnabled)
                    {
                        var enabledRulesWithButtonTriggers = Rules
                            .Where(r => r.IsEnabled)
                            .Select(r => r.Triggers)
                            .Flatten()
                            .Where(t => t.TriggerType == TriggerType.Button)
                            .Cast<ManualTriggerModel>()
                            .Any(t => t.ButtonConfiguration.Id.HasValue && t.ButtonConfiguration.Id == trigger.ButtonConfiguration.Id);

                        if (!enabledRulesWithButtonTriggers)
                        {
                            trigger.ButtonConfiguration.ButtonState = ButtonState.Disabled;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The two resource-capacity codes get specific messages, and any other non-success code
        /// gets the generic one. The box is shown through the UI dispatcher because callers may be
        /// off the UI thread.
        /// </summary>
        private void ShowFailedToCreateOrUpdateMessage(RuleUpdateResultCodeDto errorCode)
        {
            string message;
            switch (errorCode)
            {
                case RuleUpdateResultCodeDto.InsufficientVirtualInputMatrix:
                    message = Client.Properties.Resources.Rules_Failed_Create_Or_Update_Max_Virtual_Inputs;
                    break;
                case RuleUpdateResultCodeDto.InsufficientMatrixPorts:
                    message = Client.Properties.Resources.Rules_Failed_Create_Or_Update_Max_Recording_Groups;
                    break;
                default:
                    message = Client.Properties.Resources.Rules_Failed_Create_Or_Update;
                    break;
            }

            dispatcherService.DispatchOnUIThread(() =>
            {
                viewService.ShowMessageBoxWithTelemetry(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.FailedToUpdateRules);
            });
        }

        /// <summary>
        /// Matches by Id only. A listed rule gets the flag. A rule not in the list, for example an
        /// unsaved one whose null Id finds no entry, gets the flag itself.
        /// </summary>
        private void ShowRuleUpdateProgress(IEnumerable<RuleModel> rules, bool showProgress)
        {
            foreach (var rule in rules)
            {
                var existingRule = Rules.FirstOrDefault(r => r.Id == rule.Id);

                if (existingRule != null)
                {
                    existingRule.IsUpdating = showProgress; // Start/End progress - Edit rule
                }
                else
                {
                    rule.IsUpdating = showProgress; // Start/End progress - Add rule
                }
            }
        }

        /// <summary>
        /// When edits exist, the user confirms first, with a cancel prompt for a new rule and a
        /// reset prompt otherwise. An unsaved new rule is removed and the selection cleared.
        /// Existing rules are registered again from the selection, which resets the detail view.
        /// </summary>
        private void CancelOrResetEdit()
        {
            var result = MessageBoxResult.Yes;
            if (DetailViewRule.IsDirty)
            {
                result = viewService.ShowMessageBoxWithTelemetry(this, DetailViewRule.IsNewRule ? Client.Properties.Resources.ActionRulesView_WarnCancel : Client.Properties.Resources.ActionRulesView_WarnReset,
                    Client.Properties.Resources.Configuration_Title_AdvancedRules, MessageBoxButton.YesNo, MessageBoxImage.Warning, DetailViewRule.IsNewRule ? UserInteractionTelemetryResources.Cancel : UserInteractionTelemetryResources.Reset);
            }
            if (result == MessageBoxResult.Yes)
            {
                if (DetailViewRule.IsNewRule)
                {
                    ignoreSelectionEvents = true;
                    try
                    {
                        RemoveTemporaryRulesIfNeeded();
                        SelectedRules.Clear();
                        PreviousSelectedRules = new ObservableCollection<object>();
                        DetailViewRule.Unregister();
                    }
                    finally
                    {
                        ignoreSelectionEvents = false;
                        CommandManager.InvalidateRequerySuggested();
                    }
                }
                else
                {
                    DetailViewRule.Register(SelectedRules.Cast<RuleModel>().ToList());
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Changes the enabled state on the server. The new value is read from toggledRule, which
        /// already carries it. For an unsaved rule it is only copied to the rules in the detail
        /// view, without a server call.
        /// </summary>
        private async Task ToggleIsEnabledAsync(RuleModel toggledRule)
        {
            if (toggledRule == null)
            {
                return;
            }
            if (toggledRule.IsNewDatabaseModel())
            {
                foreach (var rule in DetailViewRule.ConfiguredRules)
                {
                    rule.IsEnabled = toggledRule.IsEnabled;
                }
                return;
            }

            // When the toggled rule is among the selected saved rules that can be enabled, all of
            // them take its state. For example, toggling one of three selected rules sends all
            // three. Otherwise only the toggled rule is sent.
            var rulesToUpdate = SelectedRules.Cast<RuleModel>().Where(r => !r.IsNewDatabaseModel() && r.CanBeEnabled).ToList();
            var toggledRuleIsSelected = toggledRule != null && rulesToUpdate.Any(rule => toggledRule.Id == rule.Id);
            var updatedRules = new List<RuleModel>();
            if (!toggledRuleIsSelected)
            {
                updatedRules.Add(toggledRule);
            }
            else
            {
                var isEnabled = toggledRule.IsEnabled;
                foreach (var rule in rulesToUpdate)
                {
                    rule.IsEnabled = isEnabled;
                    updatedRules.Add(rule);
                }
            }

            if (updatedRules.Count <= 0)
            {
                return;
            }

            Log.Info($"ControlEvent - Rules checked: {toggledRule.IsEnabled}");
            await UpdateRulesOnServerAsync(updatedRules, SelectedServerId, CancellationToken.None, updateEnabledStateOnly: true);

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Saves the rules being edited behind a progress dialog. An HTTP notification action that
        /// is not valid stops the save and opens its editor. A failed save puts the user's edits
        /// back. A successful save of an existing rule reloads the detail view. A successful save
        /// of a new rule replaces the temporary entry with the server's copy and selects it.
        /// </summary>
        private async Task SaveRuleAsync()
        {
            Log.Info("ControlEvent - Execute save rule");

            // The configured rules, a draft snapshot and the server id are captured before any
            // await, so a later change of selection or server does not change what is saved or
            // restored.
            var selectedRules = DetailViewRule.ConfiguredRules.ToList();
            var selectedRuleDraft = CloneRuleDraft(selectedRules);
            var serverId = DetailViewRule.ServerId;
            if (DetailViewRule.Actions.FirstOrDefault(action => action is HttpNotificationActionModel { IsValid: false }) is HttpNotificationActionModel httpNotification)
            {
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Client.Properties.Resources.ActionMissingPassword, Title, MessageBoxButton.OK, MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.FailedToUpdateRules);
                DetailViewRule.SelectedActions.Clear();
                DetailViewRule.SelectedActions.Add(httpNotification);

                // Open edit window for the action
                if (ActionPageViewModel.EditActionCommand.CanExecute(null))
                {
                    ActionPageViewModel.EditActionCommand.Execute(null);
                }

                return;
            }

            // Captured before the save, because the rules list is rebuilt during the update.
            var wasNewRule = DetailViewRule.IsNewRule;
            var tempRuleToRemove = wasNewRule ? currentTemporaryRule : null;

            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
                {
                    model.Title = Client.Properties.Resources.Rules_Title;
                    model.AddErrorMessage<Exception>(Client.Properties.Resources.Rules_Failed_Create_Or_Update);

                    model.Message = selectedRules.Any(r => r.IsNewDatabaseModel()) ? Client.Properties.Resources.Rules_Creating_New_Rule : Client.Properties.Resources.Rules_Updating;

                    var success = await UpdateRulesOnServerAsync(selectedRules, serverId, ct, false, progressViewModel: model);

                    if (!success)
                    {
                        RestoreDraftAfterFailedSave(selectedRuleDraft);
                        return;
                    }

                    if (!wasNewRule)
                    {
                        DetailViewRule.Register(DetailViewRule.ConfiguredRules.Cast<RuleModel>().ToList());
                        CommandManager.InvalidateRequerySuggested();
                        return;
                    }

                    // The switch from the temporary entry to the saved rule is deferred to
                    // ContextIdle and runs with selection events ignored, so it does not set off
                    // the selection warning.
                    dispatcherService.BeginDispatchOnUIThread(() =>
                    {
                        ignoreSelectionEvents = true;
                        try
                        {
                            if (tempRuleToRemove != null && Rules.Contains(tempRuleToRemove))
                            {
                                Rules.Remove(tempRuleToRemove);
                            }
                            currentTemporaryRule = null;

                            // The saved copy is found by name on the same server among rules that
                            // have an Id. If several rules share that name, the first one in the
                            // list is chosen. If none matches, the selection is left empty.
                            var newSavedRule = Rules.FirstOrDefault(r => r.Id.HasValue && r.ServerId == serverId && 
                                selectedRules.Any(sr => sr.Name == r.Name));
                            
                            SelectedRules.Clear();
                            DetailViewRule.Unregister();
                            
                            if (newSavedRule != null)
                            {
                                SelectedRules.Add(newSavedRule);
                                PreviousSelectedRules = new ObservableCollection<object> { newSavedRule };
                                DetailViewRule.Register(new List<RuleModel> { newSavedRule });
                            }
                            else
                            {
                                PreviousSelectedRules = new ObservableCollection<object>();
                            }
                        }
                        finally
                        {
                            ignoreSelectionEvents = false;
                            CommandManager.InvalidateRequerySuggested();
                        }
                    }, DispatcherPriority.ContextIdle);
                },
                UserInteractionTelemetryResources.RemoveRule);
        }

        /// <summary>
        /// Only a change into the Connected state reloads the rules and rechecks the camera cache.
        /// Every change requeries commands, whose CanExecute depends on the connection.
        /// </summary>
        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.NewConnectionState == ServerConnectionState.Connected && e.PreviousConnectionState != ServerConnectionState.Connected)
            {
                SubscribeToCameraCacheFlushEventIfNeeded();
                RefreshAsync().CrashOnFaulted();
            }

            CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged(nameof(IsSelectedServerConnected));
        }

        /// <summary>
        /// Forwards name changes from the shared detail model to RuleName, so its binding and
        /// validation follow edits made elsewhere.
        /// </summary>
        private void DetailViewRule_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DetailViewRule.Name))
            {
                OnPropertyChanged(nameof(RuleName));
            }
        }
        #endregion
    }
}
