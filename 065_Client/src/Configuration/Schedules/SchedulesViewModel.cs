/*
 * Shows the main schedules of the selected server, lets the user add week or day schedules, remove
 * selected ones and apply edits to a single selected schedule. Every schedule fetched from the
 * server is cached in allDbSchedules. The visible list holds clones of the main ones, so edits
 * show up as differences against the cache through IsSameAs, and those differences drive Apply and
 * the unsaved-changes prompts. Loading subscribes to server-selection, connection and selection
 * events and refreshes; unloading detaches them and cancels any pending fetch. Each add, remove or
 * update is followed by a refresh and, for add and update, by reselecting the schedule by id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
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
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using CA.Core;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Schedules
{
    public class SchedulesViewModel : RecordingConfigurationItemBase
    {
        private readonly IScheduleService                                                 scheduleService;
        private readonly IDispatcherService                                               dispatcherService;
        private readonly IViewService                                                     viewService;
        private readonly Func<ScheduleModel, ScheduleDetailViewModel>                     scheduleDetailViewModelProvider;
        /// <summary>
        /// Holds every schedule last fetched from the server, of all schedule types and not only
        /// main ones; it is the baseline for change detection and is touched only through the
        /// Guard's Read and Write.
        /// </summary>
        private readonly Guard<List<ScheduleModel>>                                       allDbSchedules = new Guard<List<ScheduleModel>>();
        /// <summary>
        /// Token source for the fetch in flight; each refresh replaces it so a newer refresh
        /// cancels an older one, and it is null after unload.
        /// </summary>
        private          System.Threading.CancellationTokenSource                         getSchedulesCts = new System.Threading.CancellationTokenSource();

        public SchedulesViewModel(IScheduleService scheduleService, IDispatcherService dispatcherService, IViewService viewService, IConfigServerSelectionControlViewModel configServerSelectionControlViewModel, IServerInformationService serverInformationService, Func<ScheduleModel, ScheduleDetailViewModel> scheduleDetailViewModelProvider)
        {
            this.scheduleService               = scheduleService;
            this.dispatcherService             = dispatcherService;
            this.viewService                   = viewService;
            this.scheduleDetailViewModelProvider = scheduleDetailViewModelProvider;

            this.ConfigServerSelectionControlViewModel = configServerSelectionControlViewModel;
            // The selector uses this item's own access rule, which includes the feature toggle.
            ConfigServerSelectionControlViewModel.HasPermission = HasAccess;
            // Starts with a detail model for no schedule, so the bound view has a value and
            // CanApply sees a null ScheduleModel.
            ScheduleDetailViewModel                             = scheduleDetailViewModelProvider(null);

            // Adding is enabled only while the currently selected server reports as connected.
            this.AddWeekScheduleCommand = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Week), () => serverInformationService.IsConnected(ConfigServerSelectionControlViewModel.SelectedServerId));
            this.AddDayScheduleCommand  = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Day),  () => serverInformationService.IsConnected(ConfigServerSelectionControlViewModel.SelectedServerId));
            // Removing needs at least one selected item.
            this.RemoveScheduleCommand  = new RelayCommandAsync(RemoveSchedulesAsync, () => SelectedSchedules.Any());
            this.ApplyCommand           = new RelayCommandAsync(UpdateScheduleAsync, CanApply);
            this.TimeSlotTypeMenuItems  = new ObservableCollection<TimeSlotTypeMenuItem>();
            this.Schedules              = new ConcurrentObservableCollection<ScheduleModel>();
            this.SelectedSchedules      = new ObservableCollection<object>();
            this.IsSearching            = false;

            // Must run after the commands are assigned, because the menu items capture
            // AddWeekScheduleCommand and AddDayScheduleCommand.
            PopulateTimeSlotTypeItems();
        }

        public override string HelpTopic => "schedules";

        public override string AutomationId => "schedules_config_item";

        public override string                     Title     => Resources.ScheduleConfigurationViewModel_Title;
        public override string                     TelemetryName => UserInteractionTelemetryResources.Schedules;
        public override string                     ToolTip   => Resources.Configuration_Schedules_ToolTip;
        public override ConfigureItemId            NavigationId => ConfigureItemId.Schedules;
        public          IConfigServerSelectionControlViewModel ConfigServerSelectionControlViewModel { get => Get<IConfigServerSelectionControlViewModel>(); set => Set(value); }
        public          ScheduleDetailViewModel    ScheduleDetailViewModel { get => Get<ScheduleDetailViewModel>(); set => Set(value); }
        public          ICommand                   AddWeekScheduleCommand { get; }
        public          ICommand                   AddDayScheduleCommand { get; }
        public          ICommand                   RemoveScheduleCommand { get; }
        public          ICommand                   ApplyCommand { get; }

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

        public ObservableCollection<TimeSlotTypeMenuItem> TimeSlotTypeMenuItems { get; }

        public bool IsSearching { get => Get<bool >(); set => Set(value); }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // Handlers are attached here and detached in OnUnloadedAsync, so they only run while
            // the page is loaded.
            ConfigServerSelectionControlViewModel.ServerSelectionChanged            += OnServerSelectionChanged;
            ConfigServerSelectionControlViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStateChanged;
            SelectedSchedules.CollectionChanged                                     += OnSelectedSchedulesCollectionChanged;

            await RefreshSchedulesAsync(ConfigServerSelectionControlViewModel.SelectedServerId);
        }

        public override async Task OnUnloadedAsync()
        {
            await base.OnUnloadedAsync();

            ConfigServerSelectionControlViewModel.ServerSelectionChanged            -= OnServerSelectionChanged;
            ConfigServerSelectionControlViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStateChanged;
            CancelGetSchedulesCts();

            // Clearing while the handler is still attached lets
            // OnSelectedSchedulesCollectionChanged run once more: with zero selected and a
            // schedule shown, the detail falls back to the empty model.
            SelectedSchedules.Clear();
            SelectedSchedules.CollectionChanged -= OnSelectedSchedulesCollectionChanged;
            Schedules.Clear();
        }

        public override bool OnNavigatingFrom(bool isForced = false)
        {
            // A forced navigation skips the prompt; otherwise CanNavigate may ask about discarding
            // unsaved changes.
            return isForced || CanNavigate();
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Both the base permissions and the development feature toggle are required.
            return base.HasAccess(permissions) && FeatureToggling.DevelopmentFeatures.EnableNewScheduleUI;
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // The displayed server is taken from the first listed schedule; an empty list yields
            // ServerId.Empty, so any real selection then triggers a refresh.
            var lastServerId = Schedules.FirstOrDefault()?.ServerId ?? ServerId.Empty;
            if (lastServerId == e.SelectedServerId) return;

            if (CanNavigate())
            {
                RefreshSchedulesAsync(e.SelectedServerId).CrashOnFaulted();
            }
            else
            {
                // When the user keeps the unsaved changes, the selector is set back to the server
                // whose schedules are still shown.
                dispatcherService.BeginDispatchOnUIThread(() => ConfigServerSelectionControlViewModel.TrySetSelectedServer(lastServerId));
            }
        }

        private void OnSelectedServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // A reconnect refetches. Any other state clears the cache and the list together, so
            // HasAnyScheduleChanges then finds nothing to compare and returns false.
            if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                RefreshSchedulesAsync(ConfigServerSelectionControlViewModel.SelectedServerId).CrashOnFaulted();
            }
            else
            {
                ClearCachedSchedules();
                Schedules.Clear();
            }
        }

        private void OnSelectedSchedulesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Exactly one selected item gets its own detail model. Zero or several fall back to
            // the empty detail, but only if a schedule is currently shown, so the empty model is
            // not rebuilt needlessly.
            if (SelectedSchedules.Count == 1)
            {
                ScheduleDetailViewModel = scheduleDetailViewModelProvider(SelectedSchedules.Single() as ScheduleModel);
                // Makes WPF re-evaluate CanExecute so Apply and Remove reflect the new selection.
                CommandManager.InvalidateRequerySuggested();
            }
            else if (ScheduleDetailViewModel?.ScheduleModel != null)
            {
                ScheduleDetailViewModel = scheduleDetailViewModelProvider(null);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private async Task RefreshSchedulesAsync(ServerId serverId)
        {
            // While this is true CanApply returns false, so Apply cannot run during a refresh.
            IsSearching = true;
            try
            {
                try
                {
                    // Cancels any earlier fetch so its results cannot overwrite this one.
                    ResetGetSchedulesCts();

                    // Get changes from the UI that are not yet saved to the server, so they can be applied after the refresh
                    var userChangedSchedules = GetUserChangedSchedules();

                    // Get all schedules from the server
                    var allSchedules = (await scheduleService.GetSchedulesAsync(this, serverId, getSchedulesCts.Token)).ToList();

                    // Cache all schedules (used to compare changes between the UI and the server)
                    CacheSchedules(allSchedules);

                    // Find the main schedules (only these are visible in the UI), and also keep the changes from the UI
                    var mainSchedules = allSchedules.Where(schedule => schedule.ScheduleType == ScheduleType.Main)
                                                    .Select(s => userChangedSchedules.TryGetValue(s.Id, out var changedSchedule) && changedSchedule.ServerId == serverId
                                                                     ? changedSchedule
                                                                     : (ScheduleModel)s.Clone())
                                                    .ToList();

                    // The list is replaced only after a successful fetch; cancellation leaves it
                    // as it was.
                    Schedules.Clear();
                    Schedules.AddRange(mainSchedules);
                }
                catch (OperationCanceledException e)
                {
                    // Cancellation comes from a newer refresh or from unload, so it is only
                    // logged.
                    Log.Debug("Refreshing schedules cancelled. {0}", e);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // Any other non-fatal failure empties the list and shows a warning box.
                    Log.Warn("Failed to get all schedules from server {0}. {1}", serverId, e);
                    Schedules.Clear();
                    await ShowErrorMessageWithTelemetryAsync();
                }
            }
            finally
            {
                // Runs for success, cancellation and failure alike, which re-enables Apply.
                IsSearching = false;
            }
        }

        private void ResetGetSchedulesCts()
        {
            CancelGetSchedulesCts();
            // The old source is cancelled and disposed first; the earlier call still observes its
            // own token, which it took before awaiting.
            getSchedulesCts = new System.Threading.CancellationTokenSource();
        }

        /// <summary>
        /// Must run before CacheSchedules overwrites the baseline. It returns the listed schedules
        /// that have a cached counterpart and differ from it, keyed by id; schedules without a
        /// cached counterpart are left out. ToDictionary throws on duplicate ids. Example: if
        /// schedule 5 was renamed locally and the fetch returns id 5 on the same server, the
        /// refresh keeps the renamed copy, which now differs from the new cache.
        /// </summary>
        private Dictionary<int?, ScheduleModel> GetUserChangedSchedules()
        {
            // A guard is not required here because all methods that call this are async
            // and guaranteed to execute in the same synchronization context
            var cachedSchedulesById = GetCachedSchedules().ToDictionary(s => s.Id, s => s);
            return Schedules.Where(schedule => cachedSchedulesById.TryGetValue(schedule.Id, out var cachedSchedule) && !schedule.IsSameAs(cachedSchedule))
                            .ToDictionary(schedule => schedule.Id, schedule => schedule);
        }

        private void CancelGetSchedulesCts()
        {
            // The null-conditional calls make this a no-op after unload has already set the field
            // to null.
            getSchedulesCts?.Cancel();
            getSchedulesCts?.Dispose();
            // Setting it to null keeps later calls from touching the disposed source.
            getSchedulesCts = null;
        }

        private async Task ShowErrorMessageWithTelemetryAsync()
        {
            await dispatcherService.DispatchOnUIThreadAsync(() => viewService.ShowMessageBoxWithTelemetry(this, Resources.ScheduleConfigurations_Failed_GetAll, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveSchedules));
        }

        private void CacheSchedules(IList<ScheduleModel> schedules)
        {
            // Replaces the cached contents in place inside the Guard's write.
            allDbSchedules.Write(cachedSchedules =>
                                 {
                                     cachedSchedules.Clear();
                                     cachedSchedules.AddRange(schedules);
                                 });
        }

        private void ClearCachedSchedules()
        {
            allDbSchedules.Write(cachedSchedules => { cachedSchedules.Clear(); });
        }

        private List<ScheduleModel> GetCachedSchedules()
        {
            // Returns a copy so callers can iterate without holding the Guard.
            return allDbSchedules.Read(schedules => schedules.ToList());
        }

        private async Task AddScheduleAsync(TimeSlotType timeSlotType)
        {
            var serverId = ConfigServerSelectionControlViewModel.SelectedServerId;
            // A null id marks a new schedule; the id comes back in the result of AddAsync.
            var schedule = new ScheduleModel(null, serverId)
                           {
                               Name         = timeSlotType == TimeSlotType.Week
                                                  ? Resources.New_Week_Schedule
                                                  : Resources.New_Day_Schedule,
                               ScheduleType = ScheduleType.Main,
                               TimeSlotType = timeSlotType
                           };

            var newSchedule = await scheduleService.AddAsync(this, serverId, schedule);
            await RefreshSchedulesAsync(serverId);
            // The refresh replaced the list objects, so the new schedule is found and selected by
            // id.
            await SetSelectedSchedulesAsync(newSchedule.Id);
        }

        private async Task RemoveSchedulesAsync()
        {
            // Nothing is removed unless the user answers Yes.
            var result = await dispatcherService.DispatchOnUIThreadAsync(() => viewService.ShowMessageBoxWithTelemetry(this, Resources.SchedulesDialog_Delete_Confirm, Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.ConfirmRemoveSelectedSchedule));
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            if (SelectedSchedules.Cast<ScheduleModel>().Any(schedule => schedule.IsInUse))
            {
                result = await dispatcherService.DispatchOnUIThreadAsync(() => viewService.ShowMessageBoxWithTelemetry(this, Resources.SchedulesDialog_Delete_Schedule_In_Use_Error, Title, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.CannotRemoveScheduleInUse));
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }

            var serverId = ConfigServerSelectionControlViewModel.SelectedServerId;
            // Cast throws if any selected item is not a ScheduleModel, so the selection must hold
            // only schedules.
            var selectedSchedules = SelectedSchedules.Cast<ScheduleModel>().ToList();
            await scheduleService.RemoveAsync(this, serverId, selectedSchedules);
            // Clearing the selection before the refresh resets the detail to the empty model.
            SelectedSchedules.Clear();

            await RefreshSchedulesAsync(serverId);
        }

        private async Task UpdateScheduleAsync()
        {
            var schedule = ScheduleDetailViewModel.ScheduleModel;
            // An empty name returns silently; CanApply also rejects whitespace-only names.
            if (schedule == null || string.IsNullOrEmpty(schedule.Name)) return;

            var serverId = ConfigServerSelectionControlViewModel.SelectedServerId;
            await scheduleService.UpdateAsync(this, serverId, schedule);
            await RefreshSchedulesAsync(serverId);
            await SetSelectedSchedulesAsync(schedule.Id);
        }

        private bool CanApply()
        {
            // The null check comes first so that HasSelectedScheduleChanges, which dereferences
            // the model, only runs when a model exists.
            return ScheduleDetailViewModel?.ScheduleModel != null &&
                   !string.IsNullOrWhiteSpace(ScheduleDetailViewModel.ScheduleModel.Name) &&
                   !IsSearching && HasSelectedScheduleChanges();
        }

        private void PopulateTimeSlotTypeItems()
        {
            TimeSlotTypeMenuItems.Clear();
            TimeSlotTypeMenuItems.Add(new TimeSlotTypeMenuItem(Resources.Week, "time_slot_type_week", UserInteractionTelemetryResources.Week, AddWeekScheduleCommand));
            TimeSlotTypeMenuItems.Add(new TimeSlotTypeMenuItem(Resources.Day, "time_slot_type_day", UserInteractionTelemetryResources.Day, AddDayScheduleCommand));
        }

        /// <summary>
        /// If the matching schedule is already selected, the selection is left alone. Otherwise it
        /// is cleared, and if no listed schedule has the id it stays empty.
        /// </summary>
        private async Task SetSelectedSchedulesAsync(int? scheduleId)
        {
            await dispatcherService.DispatchOnUIThreadAsync(() =>
                                                            {
                                                                var newSchedule = Schedules.FirstOrDefault(s => s.Id == scheduleId);
                                                                if (!SelectedSchedules.Contains(newSchedule))
                                                                {
                                                                    SelectedSchedules.Clear();
                                                                    if (newSchedule != null) SelectedSchedules.Add(newSchedule);
                                                                }
                                                            });
        }

        private bool CanNavigate()
        {
            // With no differences from the cache, navigation proceeds without a dialog; otherwise
            // only Yes allows it.
            if (!HasAnyScheduleChanges())
                return true;
            return viewService.ShowMessageBoxWithTelemetry(this, Resources.UnsavedChangesWarning_Message, Resources.UnsavedChangesWarning_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.UnsavedScheduleChanges) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// A listed schedule counts as changed if no cached schedule has its id or if it differs
        /// from the cached one. An empty list returns false.
        /// </summary>
        private bool HasAnyScheduleChanges()
        {
            var cachedSchedules = GetCachedSchedules();
            foreach (var s in Schedules)
            {
                var cached = cachedSchedules.FirstOrDefault(sm => sm.Id == s.Id);
                if (cached == null || !cached.IsSameAs(s))
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasSelectedScheduleChanges()
        {
            var editedSchedule = ScheduleDetailViewModel.ScheduleModel;
            // Compares the edited detail model with the cached schedule of the same id.
            var cachedSchedule = GetCachedSchedules().FirstOrDefault(s => s.Id == editedSchedule.Id);
            return !editedSchedule.IsSameAs(cachedSchedule);
        }
    }
}
