/*
 * Backs the schedules configuration page, which shows the main and override schedules of the
 * server picked in the server selector on two tabs. Each refresh fetches all schedules for that
 * server and keeps a guarded baseline of them in allDbSchedules. The two tab collections are
 * filled with clones of the fetched schedules, and those clones are what the user edits. Unsaved
 * edits are found by comparing the current tab's schedules with the baseline using IsSameAs. That
 * comparison decides whether Apply is enabled and whether switching tab or server, or leaving the
 * page, needs a Yes/No confirmation. Every add, delete or apply call to the schedule service is
 * followed by a refresh, and add and apply then reselect the affected schedule by its Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.UI.ScheduleDetails;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using MessageBox = System.Windows.MessageBox;

namespace Client.Configuration.Schedules.UI;

// The page's detail (the view's DataTemplate, the constructor taking the parameters), not the older Schedules.ScheduleDetailViewModel of the enclosing namespace.
using ScheduleDetailViewModel = Client.Configuration.Schedules.UI.ScheduleDetails.ScheduleDetailViewModel;

/// <summary>
/// Most helpers act on the selected tab only. CurrentSchedules and CurrentSelectedSchedules pick
/// the main or override collection, and a null SelectedTab counts as the main tab.
/// </summary>
public class SchedulesViewModel : RecordingConfigurationItemBase
{
    // Cached to detect changes to any schedule, allowing for e.g. navigation and unsaved changes warnings.
    private readonly Guard<List<ScheduleModel>> allDbSchedules = new();

    /// <summary>
    /// Filled once by PopulateNewScheduleMenuItems from the two add commands and exposed read-only.
    /// </summary>
    private readonly List<NewScheduleMenuItem> newScheduleMenuItems = new();
    private readonly IScheduleService scheduleService;
    private readonly Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> scheduleDetailViewModelProvider;
    private readonly IDispatcherService dispatcherService;
    private readonly IViewService viewService;

    /// <summary>
    /// Each refresh cancels the previous token source and creates a new one, so an older fetch
    /// still in flight is abandoned. It is null after unload until the next refresh.
    /// </summary>
    private CancellationTokenSource getSchedulesCts = new();

    public SchedulesViewModel(IScheduleService scheduleService,
                              IDispatcherService dispatcherService,
                              IViewService viewService,
                              IConfigServerSelectionControlViewModel configServerSelectionControlViewModel,
                              IServerInformationService serverInformationService,
                              Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> scheduleDetailViewModelProvider) : base(viewService)
    {
        this.scheduleService = scheduleService;
        this.dispatcherService = dispatcherService;
        this.viewService = viewService;
        this.scheduleDetailViewModelProvider = scheduleDetailViewModelProvider;
        ConfigServerSelectionControlViewModel = configServerSelectionControlViewModel;
        // The base class's HasAccess is handed to the selector as its permission check.
        ConfigServerSelectionControlViewModel.HasPermission = HasAccess;

        // Starts with a blank detail, with no schedule and the tab flag for the main tab, because
        // SelectedTab is still null here.
        ScheduleDetailViewModel = scheduleDetailViewModelProvider(CreateScheduleDetailViewModelParameters());
        // Adding a week or day schedule is only possible while the selected server reports as
        // connected.
        AddWeekScheduleCommand = new RelayCommandAsync(
            () => AddScheduleAsync(TimeSlotType.Week),
            () => serverInformationService.IsConnected(ConfigServerSelectionControlViewModel.SelectedServerId));
        AddDayScheduleCommand
            = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Day),
                                    () => serverInformationService.IsConnected(ConfigServerSelectionControlViewModel.SelectedServerId));
        // Delete is enabled whenever the current tab has at least one selected row.
        DeleteScheduleCommand = new RelayCommandAsync(DeleteSchedulesAsync, () => CurrentSelectedSchedules.Any());
        ApplyCommand = new RelayCommandAsync(UpdateScheduleAsync, CanApply);

        Schedules = new ConcurrentObservableCollection<ScheduleModel>();
        OverrideSchedules = new ConcurrentObservableCollection<ScheduleModel>();
        SelectedSchedules = new ObservableCollection<object>();
        SelectedOverrideSchedules = new ObservableCollection<object>();
        IsSearching = false;

        // Must run after the add commands are assigned, because the menu items are built from
        // them.
        PopulateNewScheduleMenuItems();
    }

    /// <summary>
    /// Tied to ApplyCommand's CanExecute, so it reflects only the schedule shown in the detail
    /// view. CanNavigate instead checks every schedule on the current tab.
    /// </summary>
    public override bool HasUnsavedChanges => ApplyCommand?.CanExecute(null) ?? false;

    public override string HelpTopic => "schedules";

    public override string AutomationId => "schedules_config_item";

    public override string Title => Resources.Schedules;

    public override string TelemetryName => UserInteractionTelemetryResources.Schedules;

    public override string ToolTip => Resources.ConfigurationItemSchedulesPageToolTip;

    public override ConfigureItemId NavigationId => ConfigureItemId.Schedules;

    public IConfigServerSelectionControlViewModel ConfigServerSelectionControlViewModel
    {
        get => Get<IConfigServerSelectionControlViewModel>();
        set => Set(value);
    }

    public TabItem SelectedTab
    {
        get => Get<TabItem>();
        set
        {
            // Read before Set(value), so it is the tab being left.
            var lastSelectedTab = SelectedTab;

            if (CanNavigate())
            {
                if (lastSelectedTab != null)
                {
                    lastSelectedTab.IsSelected = false;
                }

                // Evaluated before Set(value), so this clears the list of the tab being left.
                CurrentSchedules.Clear();
                Set(value);
                // A fresh blank detail is created after Set, so its parameters carry the new tab's
                // main/override flag.
                ScheduleDetailViewModel = scheduleDetailViewModelProvider(CreateScheduleDetailViewModelParameters());
                RefreshSchedulesAsync(ConfigServerSelectionControlViewModel.SelectedServerId).CrashOnFaulted();
            }
            else
            {
                // When the user declines to discard changes, the IsSelected flags are put back and
                // the new value is stored. The previous tab is then restored through a later
                // dispatcher call rather than within this setter.
                lastSelectedTab.IsSelected = true;
                value.IsSelected = false;
                Set(value);

                dispatcherService.BeginDispatchOnUIThread(() => { Set(lastSelectedTab); });
            }
        }
    }

    public TabItem MainSchedulesTab { get; set; }

    public TabItem OverrideSchedulesTab { get; set; }

    public ScheduleDetailViewModel ScheduleDetailViewModel
    {
        get => Get<ScheduleDetailViewModel>();
        set => Set(value);
    }

    public ICommand AddWeekScheduleCommand { get; }

    public ICommand AddDayScheduleCommand { get; }

    public ICommand DeleteScheduleCommand { get; }

    public IConcurrentObservableCollection<ScheduleModel> Schedules
    {
        get => Get<IConcurrentObservableCollection<ScheduleModel>>();
        set => Set(value);
    }

    public ObservableCollection<object> SelectedSchedules
    {
        get => Get<ObservableCollection<object>>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<ScheduleModel> OverrideSchedules
    {
        get => Get<IConcurrentObservableCollection<ScheduleModel>>();
        set => Set(value);
    }

    public ObservableCollection<object> SelectedOverrideSchedules
    {
        get => Get<ObservableCollection<object>>();
        set => Set(value);
    }

    /// <summary>
    /// A fresh read-only wrapper is returned on each get, so callers cannot add to the list.
    /// </summary>
    public ReadOnlyCollection<NewScheduleMenuItem> NewScheduleMenuItems => newScheduleMenuItems.AsReadOnly();

    public bool IsSearching
    {
        get => Get<bool>();
        set => Set(value);
    }

    private IConcurrentObservableCollection<ScheduleModel> CurrentSchedules => IsMainSchedulesTabSelected() ? Schedules : OverrideSchedules;

    private ObservableCollection<object> CurrentSelectedSchedules => IsMainSchedulesTabSelected() ? SelectedSchedules : SelectedOverrideSchedules;

    public override async Task OnLoadedAsync()
    {
        await base.OnLoadedAsync();
        // Goes through the SelectedTab setter, which runs the unsaved-changes check and the first
        // refresh for the selected server.
        SelectedTab = MainSchedulesTab;

        ConfigServerSelectionControlViewModel.ServerSelectionChanged += OnServerSelectionChanged;
        ConfigServerSelectionControlViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStateChanged;
        SelectedSchedules.CollectionChanged += OnSelectedSchedulesCollectionChanged;
        SelectedOverrideSchedules.CollectionChanged += OnSelectedSchedulesCollectionChanged;
    }

    public override async Task OnUnloadedAsync()
    {
        await base.OnUnloadedAsync();
        ConfigServerSelectionControlViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        ConfigServerSelectionControlViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStateChanged;
        // Cancels any fetch still running and leaves the token source null.
        CancelGetSchedulesCts();
        // The selections are cleared while the handlers are still attached. The resulting change
        // event can therefore reset the detail view to blank before the handlers are removed.
        SelectedSchedules.Clear();
        SelectedOverrideSchedules.Clear();
        SelectedSchedules.CollectionChanged -= OnSelectedSchedulesCollectionChanged;
        SelectedOverrideSchedules.CollectionChanged -= OnSelectedSchedulesCollectionChanged;
        Schedules.Clear();
        OverrideSchedules.Clear();
    }

    public override Task<bool> OnNavigatingFromAsync(bool isForced = false)
    {
        return Task.FromResult(OnNavigatingFrom(isForced));
    }

    public bool OnNavigatingFrom(bool isForced = false)
    {
        return isForced || CanNavigate();
    }

    private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
    {
        // The server whose schedules are shown is taken from the first listed schedule. With an
        // empty list it falls back to ServerId.Empty, so any real selection counts as a change.
        var lastServerId = CurrentSchedules.FirstOrDefault()?.ServerId ?? ServerId.Empty;

        if (lastServerId == e.SelectedServerId)
        {
            return; // This can come through spuriously.
        }

        if (CanNavigate())
        {
            // Edits are not carried over, because the new server's schedules replace them.
            RefreshSchedulesAsync(e.SelectedServerId, false).CrashOnFaulted();
        }
        else
        {
            // Declining the discard prompt puts the selector back on the previous server through a
            // later dispatcher call.
            dispatcherService.BeginDispatchOnUIThread(() => { ConfigServerSelectionControlViewModel.TrySetSelectedServer(lastServerId); });
        }
    }

    private void OnSelectedServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
    {
        if (e.NewConnectionState == ServerConnectionState.Connected)
        {
            // Keep changes to cache from the ViewModel. All changes are throw-away when navigating away (and this deliberately only applies to the selected tab) so there's no issue with this.
            RefreshSchedulesAsync(ConfigServerSelectionControlViewModel.SelectedServerId).CrashOnFaulted();
        }
    }

    private void OnSelectedSchedulesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // The detail view follows the selection. Exactly one selected row shows that schedule.
        // Zero or several rows show a blank detail, but only if a schedule was shown before, which
        // avoids recreating an already blank detail.
        if (CurrentSelectedSchedules.Count == 1)
        {
            ScheduleDetailViewModel = scheduleDetailViewModelProvider(CreateScheduleDetailViewModelParameters(CurrentSelectedSchedules.Single() as ScheduleModel));
            // Asks WPF to query CanExecute again, so Apply and Delete update for the new detail
            // and selection.
            CommandManager.InvalidateRequerySuggested();
        }
        else if (ScheduleDetailViewModel?.ScheduleModel != null)
        {
            ScheduleDetailViewModel = scheduleDetailViewModelProvider(CreateScheduleDetailViewModelParameters());
            CommandManager.InvalidateRequerySuggested();
        }
    }

    private async Task RefreshSchedulesAsync(ServerId serverId, bool keepUserChanges = true)
    {
        // Apply stays disabled while this is true, because CanApply checks IsSearching.
        IsSearching = true;
        try
        {
            try
            {
                // Cancels any earlier fetch before this one starts, so only the newest request is
                // meant to fill the lists.
                ResetGetSchedulesCts();

                // Keep the user's changes unless they are navigating away.
                var userChangedSchedules = keepUserChanges ? GetUserChangedSchedules() : new Dictionary<int?, ScheduleModel>();
                // Both tabs are cleared and refilled together, because one fetch returns main and
                // override schedules alike.
                Schedules.Clear();
                OverrideSchedules.Clear();
                var schedules = (await scheduleService.GetSchedulesAsync(serverId, getSchedulesCts.Token)).ToList();

                // The fetched instances become the new baseline, and the lists receive separate
                // Clone results or the user's edited objects.
                CacheSchedules(schedules);

                // A schedule the user edited replaces the fresh clone with the same Id, so the
                // edit stays unsaved. For example, if schedule 7 was renamed and the server
                // returns 5, 7 and 9, the list shows clones of 5 and 9 plus the user's edited 7.
                // Edited schedules the server no longer returns are dropped.
                var displayedSchedules = schedules.Select(s => userChangedSchedules.TryGetValue(s.Id, out var userChanged) ? userChanged : (ScheduleModel)s.Clone()).ToList();
                Schedules.AddRange(displayedSchedules.Where(schedule => schedule.ScheduleType == ScheduleType.Main));
                OverrideSchedules.AddRange(displayedSchedules.Where(schedule => schedule.ScheduleType == ScheduleType.Override));
            }
            catch (OperationCanceledException e)
            {
                // A fetch cancelled by a newer refresh or by unload is only logged. The lists are
                // left to whichever refresh is current.
                Log.Debug("Refreshing schedules cancelled. {0}", e);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to get all schedules from server {0}. {1}", serverId, e);
                // On any other non-fatal failure both lists are emptied, so no partial data from
                // the failed server remains, and a warning box is shown on the UI thread.
                Schedules.Clear();
                OverrideSchedules.Clear();
                await ShowErrorMessageWithTelemetryAsync();
            }
        }
        finally
        {
            IsSearching = false;
        }
    }

    private bool IsMainSchedulesTabSelected()
    {
        return SelectedTab == null || SelectedTab == MainSchedulesTab;
    }

    private ScheduleType GetScheduleType()
    {
        if (!IsMainSchedulesTabSelected())
        {
            return ScheduleType.Override;
        }

        return ScheduleType.Main;
    }

    private void ResetGetSchedulesCts()
    {
        CancelGetSchedulesCts();
        getSchedulesCts = new CancellationTokenSource();
    }

    private Dictionary<int?, ScheduleModel> GetUserChangedSchedules()
    {
        // Keyed by Id, so the cached schedules need distinct non-null Ids for ToDictionary to
        // succeed.
        var cachedSchedulesById = GetCachedSchedules().ToDictionary(s => s.Id, s => s);
        // Only schedules of the current tab that exist in the baseline and differ from it are
        // kept. A schedule with no baseline match is not carried over.
        var userChangedSchedules = CurrentSchedules.Where(schedule => cachedSchedulesById.TryGetValue(schedule.Id, out var cachedSchedule) && !schedule.IsSameAs(cachedSchedule));
        return userChangedSchedules.ToDictionary(schedule => schedule.Id, schedule => schedule);
    }

    private void CancelGetSchedulesCts()
    {
        // Null-conditional calls make a second cancel, for example unload after unload, a no-op.
        getSchedulesCts?.Cancel();
        getSchedulesCts?.Dispose();
        getSchedulesCts = null;
    }

    private async Task ShowErrorMessageWithTelemetryAsync()
    {
        await dispatcherService.DispatchOnUIThreadAsync(() => { viewService.ShowMessageBoxWithTelemetry(this, Resources.FailedToRetrieveSchedules, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveSchedules); });
    }

    /// <summary>
    /// Cache the schedules in the memory.
    /// The cached schedules are used to determine which of the schedules are modified and to revert changes when navigating away.
    /// </summary>
    private void CacheSchedules(IList<ScheduleModel> schedules)
    {
        // The baseline list is replaced in place inside the guard's write callback.
        allDbSchedules.Write(cachedSchedules =>
        {
            cachedSchedules.Clear();
            cachedSchedules.AddRange(schedules);
        });
    }

    [SuppressMessage("Design", "SP102:Avoid Read methods that return objects that aren't safe to use outside of the synchronized context", Justification = "The returned list will not be modified, so there is no risk for concurrency issues.")]
    private List<ScheduleModel> GetCachedSchedules()
    {
        // ToList copies the list inside the read callback, so callers iterate without holding the
        // guard. The schedule objects themselves are shared.
        return allDbSchedules.Read(schedules => schedules.ToList());
    }

    private async Task AddScheduleAsync(TimeSlotType timeSlotType)
    {
        // All of the following must be re-sampled after the CreateAsync dialog/warning has been confirmed by the user in the ScheduleService:
        var serverId = ConfigServerSelectionControlViewModel.SelectedServerId;
        var scheduleType = GetScheduleType();
        var schedule = new ScheduleModel(null, serverId)
        {
            Name = SchedulesHelper.GetDefaultScheduleName(timeSlotType, scheduleType),
            ScheduleType = scheduleType,
            TimeSlotType = timeSlotType
        };
        // The new schedule's Id is taken from the service's return value, because the local model
        // was built with a null Id.
        var newSchedule = await scheduleService.AddAsync(this, serverId, schedule);
        await RefreshSchedulesAsync(serverId);
        // Runs after the refresh, so the schedule is looked up in the freshly filled list.
        await SetSelectedSchedulesAsync(newSchedule.Id);
    }

    private async Task DeleteSchedulesAsync()
    {
        var result = await dispatcherService.DispatchOnUIThreadAsync(() =>
            viewService.ShowMessageBoxWithTelemetry(this, Resources.ConfirmDeleteSelectedSchedules, Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.ConfirmDeleteSelectedSchedules));
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        var schedulesToDelete = CurrentSelectedSchedules.Cast<ScheduleModel>().ToList();
        // Deletion is all-or-nothing. If one of three selected schedules is in use, none are
        // removed.
        if (schedulesToDelete.Any(schedule => schedule.IsInUse))
        {
            await dispatcherService.DispatchOnUIThreadAsync(() =>
                viewService.ShowMessageBoxWithTelemetry(this, Resources.SchedulesInUseError, Title, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.CannotDeleteSchedulesInUse));
            return; // Don't delete any schedules if there are some in use. Instead, just show an error message.
        }

        var serverId = ConfigServerSelectionControlViewModel.SelectedServerId;
        var selectedScheduleIds = new HashSet<int?>(CurrentSelectedSchedules.Cast<ScheduleModel>().Select(s => s.Id));
        // The service receives the baseline versions of the selected schedules, matched by Id, not
        // the possibly edited displayed objects.
        var selectedSchedules = GetCachedSchedules().Where(s => selectedScheduleIds.Contains(s.Id)).ToList();
        await scheduleService.RemoveAsync(this, serverId, selectedSchedules);

        // The selection is cleared before refreshing, which also resets the detail view through
        // the selection handler.
        CurrentSelectedSchedules.Clear();
        await RefreshSchedulesAsync(serverId);
    }

    private async Task UpdateScheduleAsync()
    {
        var schedule = ScheduleDetailViewModel.ScheduleModel;
        // Also guards direct calls. CanApply is stricter and rejects whitespace-only names as
        // well.
        if (schedule == null || string.IsNullOrEmpty(schedule.Name))
        {
            return;
        }

        var serverId = ConfigServerSelectionControlViewModel.SelectedServerId;
        await scheduleService.UpdateAsync(this, serverId, schedule);

        await RefreshSchedulesAsync(serverId);
        // Reselects the saved schedule, so it stays in the detail view after the lists were
        // rebuilt.
        await SetSelectedSchedulesAsync(schedule.Id);
    }

    private bool CanApply()
    {
        // The null check comes first because HasSelectedScheduleChanges reads ScheduleModel
        // without a null check.
        return ScheduleDetailViewModel?.ScheduleModel != null && !string.IsNullOrWhiteSpace(ScheduleDetailViewModel.ScheduleModel.Name) && !IsSearching && HasSelectedScheduleChanges();
    }

    private void PopulateNewScheduleMenuItems()
    {
        // Cleared first, so calling this again does not duplicate the items.
        newScheduleMenuItems.Clear();
        newScheduleMenuItems.AddRange(SchedulesHelper.GetTimeSlotTypeItems(AddWeekScheduleCommand, AddDayScheduleCommand));
    }

    private async Task SetSelectedSchedulesAsync(int? scheduleId)
    {
        await dispatcherService.DispatchOnUIThreadAsync(() =>
        {
            var schedule = CurrentSchedules.FirstOrDefault(s => s.Id == scheduleId);
            // Leaves an existing selection alone if it already holds the schedule. Otherwise the
            // selection becomes just that schedule, or empty if no schedule with this Id is
            // listed.
            if (!CurrentSelectedSchedules.Contains(schedule))
            {
                CurrentSelectedSchedules.Clear();
                if (schedule != null)
                {
                    CurrentSelectedSchedules.Add(schedule);
                }
            }
        });
    }

    private bool CanNavigate()
    {
        if (!HasAnyScheduleChanges())
        {
            return true;
        }

        // Shown synchronously, and only when there are unsaved changes. Yes means the changes may
        // be discarded.
        var result = viewService.ShowMessageBoxWithTelemetry(this, Resources.UnsavedChangesWarningMessage, Resources.UnsavedChangesWarningTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.UnsavedScheduleChanges);
        return result == MessageBoxResult.Yes;
    }

    private bool HasAnyScheduleChanges()
    {
        var cachedSchedules = GetCachedSchedules();
        // Only the current tab's list is checked. A listed schedule with no baseline entry, such
        // as one with an unknown Id, also counts as a change.
        foreach (var schedule in CurrentSchedules)
        {
            var cachedSchedule = cachedSchedules.FirstOrDefault(sm => sm.Id == schedule.Id);
            if (cachedSchedule == null || !cachedSchedule.IsSameAs(schedule))
            {
                return true;
            }
        }

        return false;
    }

    private bool HasSelectedScheduleChanges()
    {
        var editedSchedule = ScheduleDetailViewModel.ScheduleModel;
        // Baseline lookup by Id. The edited schedule must not be null here, which CanApply
        // ensures.
        var cachedSchedule = GetCachedSchedules().FirstOrDefault(s => s.Id == editedSchedule.Id);
        return !editedSchedule.IsSameAs(cachedSchedule);
    }

    private ScheduleDetailViewModelParameters CreateScheduleDetailViewModelParameters(ScheduleModel scheduleModel = null)
    {
        // The same OverrideSchedules collection is passed whichever tab is selected, together with
        // the tab flag and the schedule to show, or null for a blank detail.
        return new ScheduleDetailViewModelParameters(true, IsMainSchedulesTabSelected(), scheduleModel, OverrideSchedules);
    }
}
