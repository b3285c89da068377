/*
 * Drives the schedules configuration page. It loads the Period-type schedules of the selected
 * server into Schedules, lets the user add, remove and edit them, and passes a single selected
 * schedule to EditScheduleViewModel. Loads replace a shared CancellationTokenSource, so only the
 * newest load publishes its results or resets IsSearching. OnLoaded hooks the server and selection
 * events and queues the first load; OnUnloaded unhooks them and cancels any running load, so the
 * two must stay paired. After add, apply and remove, the list is rebuilt from what the server
 * returns, and add and apply then reselect their schedule by IsSameAs, since the list holds fresh
 * instances.
 */
using Client.Configuration.Schedules;
namespace Client.Configuration.Scheduling
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Telvonex.UI.Telemetry;
    using Telvonex.UI.UIDispatcher;

    using Client.Common.Telemetering;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Configuration.Rules.RuleHandling.Data;
    using Client.Configuration.Rules.RuleHandling.Data.Schedules;
    using Client.Configuration.Rules.Scheduling;
    using Client.Configuration.Tab;
    using Client.Configuration.Tab.ConfigurationItems;
    using Client.Properties;

    using WindowsClientApi.Services.RuleHandling;

    public class ScheduleConfigurationViewModel : RecordingConfigurationItemBase
    {
        private readonly IViewService viewService;

        private readonly IScheduleService scheduleService;

        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Cancels the schedule load currently in flight. Each new load replaces it, and unloading
        /// cancels it and sets it to null.
        /// </summary>
        private CancellationTokenSource cts;

        public ScheduleConfigurationViewModel(
            IViewService viewService,
            IScheduleService scheduleService,
            IDispatcherService dispatcherService,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IServerInformationService serverInformationService,
            Func<EditScheduleViewModel> editScheduleViewModelProvider)
        {
            this.viewService = viewService;
            this.scheduleService = scheduleService;
            this.dispatcherService = dispatcherService;

            this.ServerSelectionViewModel = serverSelectionControlViewModel;
            // Ties the server picker's permission flag to this page's access check.
            this.ServerSelectionViewModel.HasPermission = this.HasAccess;

            this.Schedules = new ConcurrentObservableCollection<ScheduleConfigurationModel>();
            this.SelectedSchedules = new ObservableCollection<object>();

            // Adding is enabled only while the currently selected server reports as connected.
            this.AddScheduleCommand = new RelayCommandAsync(
                this.AddScheduleAsync,
                () => serverInformationService.IsConnected(this.ServerSelectionViewModel.SelectedServerId));

            // Removing is enabled only while at least one row is selected.
            this.RemoveScheduleCommand = new RelayCommandAsync(
                this.RemoveScheduleAsync,
                () => this.SelectedSchedules.Any());

            this.EditScheduleViewModel = editScheduleViewModelProvider.Invoke();

            // CanApply also depends on IsSearching, so Apply is disabled while a server call is
            // running.
            this.ApplyCommand = new RelayCommandAsync(this.ApplyAsync, this.CanApply);
        }

        public override string HelpTopic =>
            "schedules";

        public override string AutomationId =>
            "schedules_config_item";

        public override string TelemetryName =>
            UserInteractionTelemetryResources.Schedules;

        public ICommand AddScheduleCommand { get; }

        public ICommand RemoveScheduleCommand { get; }

        public ICommand ApplyCommand { get; }

        public IConcurrentObservableCollection<ScheduleConfigurationModel> Schedules
        {
            get => this.Get<IConcurrentObservableCollection<ScheduleConfigurationModel>>();
            set => this.Set(value);
        }

        public ObservableCollection<object> SelectedSchedules
        {
            get => this.Get<ObservableCollection<object>>();
            set => this.Set(value);
        }

        public bool IsSearching
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public EditScheduleViewModel EditScheduleViewModel
        {
            get => this.Get<EditScheduleViewModel>();
            set => this.Set(value);
        }

        public override string Title =>
            Resources.ScheduleConfigurationViewModel_Title;

        public override string ToolTip =>
            Resources.Configuration_Schedules_ToolTip;

        public override ConfigureItemId NavigationId =>
            ConfigureItemId.Schedules;

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => this.Get<IConfigServerSelectionControlViewModel>();
            private set => this.Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            this.ServerSelectionViewModel.ServerSelectionChanged += this.OnSelectedServerChanged;
            this.ServerSelectionViewModel.SelectedServerConnectionStateChanged +=
                this.OnSelectedServerConnectionStateChanged;

            this.SelectedSchedules.CollectionChanged += this.OnSelectedSchedulesCollectionChanged;

            // The first load is queued at ContextIdle priority, so it runs only after the
            // dispatcher has finished its higher-priority work.
            this.dispatcherService.BeginDispatchOnUIThread(
                () => this.UpdateSchedules(this.ServerSelectionViewModel.SelectedServerId),
                System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            this.ServerSelectionViewModel.ServerSelectionChanged -= this.OnSelectedServerChanged;
            this.ServerSelectionViewModel.SelectedServerConnectionStateChanged -=
                this.OnSelectedServerConnectionStateChanged;

            // Cancelling lets a load still running drop its results instead of writing into an
            // unloaded page.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;

            // Clearing happens before the handler is unhooked so that the handler still sees the
            // now empty selection and sets the editor's configuration to null.
            this.SelectedSchedules.Clear();
            this.SelectedSchedules.CollectionChanged -= this.OnSelectedSchedulesCollectionChanged;
        }

        private async Task ApplyAsync()
        {
            var schedule = this.EditScheduleViewModel.ScheduleConfiguration;
            // If the schedule is null or the schedule name is null or empty we should stop here.
            if (schedule == null || string.IsNullOrEmpty(this.EditScheduleViewModel.ScheduleName))
            {
                return;
            }

            this.EditScheduleViewModel.UpdateScheduleConfiguration();
            schedule = this.EditScheduleViewModel.ScheduleConfiguration;

            Log.Debug("Updating schedule on server.");
            this.IsSearching = true;

            // The server replies with its full schedule list. A null reply leaves the current list
            // untouched.
            var schedules = await this.scheduleService.UpdateAsync(
                                this,
                                schedule.ServerId,
                                DtoModelConverter.ConvertToDto(schedule));
            Log.Debug("Found {0} schedules.", schedules?.Count);
            if (schedules != null)
            {
                this.Schedules.Clear();
                // Only Period schedules are shown. For example, a reply with three schedules of
                // which one is not Period leaves two rows.
                this.Schedules.AddRange(schedules
                    .Where(s => s.ScheduleType == ScheduleTypeDto.Period));
            }

            Log.Debug("Finished updating schedule. Client has {0} schedules.", this.Schedules.Count());

            // After the list is rebuilt, the edited schedule is a new instance, so it is found
            // again by IsSameAs and selected. That selection change in turn hands it back to the
            // editor.
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                var scheduleItem = this.Schedules.FirstOrDefault(s => s.IsSameAs(schedule));
                // If the match is already selected, the selection is left alone and no change
                // event fires. If no match is found, the selection is cleared.
                if (!this.SelectedSchedules.Contains(scheduleItem))
                {
                    this.SelectedSchedules.Clear();

                    if (scheduleItem != null)
                    {
                        this.SelectedSchedules.Add(scheduleItem);
                    }
                }
            });

            this.IsSearching = false;
        }

        private bool CanApply()
        {
            // Mirrors the early return in ApplyAsync and adds the IsSearching check, so the
            // command stays disabled whenever ApplyAsync would do nothing.
            return this.EditScheduleViewModel.ScheduleConfiguration != null &&
                !string.IsNullOrEmpty(this.EditScheduleViewModel.ScheduleName) &&
                !this.IsSearching;
        }

        private void OnSelectedSchedulesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The editor gets a schedule only when exactly one row of the model type is selected.
            // Zero rows, several rows or a row of another type clear the editor instead. The null
            // check avoids clearing an editor that is already empty.
            if (this.SelectedSchedules.Count == 1 &&
                this.SelectedSchedules.FirstOrDefault() is ScheduleConfigurationModel schedule)
            {
                this.EditScheduleViewModel.ScheduleConfiguration = schedule;
                // Makes WPF query CanExecute again, because Apply's state depends on the editor's
                // configuration, which just changed.
                CommandManager.InvalidateRequerySuggested();
            }
            else if (this.EditScheduleViewModel.ScheduleConfiguration != null)
            {
                this.EditScheduleViewModel.ScheduleConfiguration = null;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private void UpdateSchedules(ServerId serverId)
        {
            // Cancelling and replacing the source means that, for example, switching servers twice
            // in quick succession leaves only the second load able to fill the list.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = new CancellationTokenSource();
            var ct = this.cts.Token;

            // The load runs off the UI thread. The token passed to Task.Run also prevents the work
            // from starting if the load was already cancelled.
            Task.Run(() => this.UpdateSchedulesAsync(serverId, ct), ct).CrashOnFaulted();
        }

        private async Task UpdateSchedulesAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                // With no server selected, nothing is loaded and the current list stays as it is.
                // The finally block still clears IsSearching.
                if (serverId == ServerId.Empty)
                {
                    return;
                }

                if (ct.IsCancellationRequested)
                {
                    return;
                }

                Log.Debug("Get all schedules from server.");
                this.IsSearching = true;

                var schedules = await this.scheduleService.GetSchedulesAsync(serverId, ct);
                // Checked again after the await, so a cancelled load never overwrites a list
                // filled by a newer load.
                if (ct.IsCancellationRequested)
                {
                    Log.Debug("Get all schedules from server was cancelled.");
                    return;
                }

                Log.Debug("Found {0} schedules.", schedules.Count);
                this.Schedules.Clear();
                this.Schedules.AddRange(schedules.Where(s => s.ScheduleType == ScheduleTypeDto.Period));
            }
            catch (OperationCanceledException)
            {
                // ignore cancels
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to get all schedules from server. {0}", ex);
                // On failure the list is emptied so that no stale schedules from an earlier server
                // remain, and the warning box is shown on the UI thread.
                this.Schedules.Clear();

                this.dispatcherService.DispatchOnUIThread(() => this.viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.ScheduleConfigurations_Failed_GetAll,
                    this.Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.FailedToRetrieveSchedules));
            }
            finally
            {
                // A cancelled load leaves IsSearching alone, because the newer load that replaced
                // it now owns the flag.
                if (!ct.IsCancellationRequested)
                {
                    Log.Debug("Finished get all schedules. Client has {0} schedules.", this.Schedules.Count());
                    this.IsSearching = false;
                }
            }
        }

        private void OnSelectedServerChanged(
            object sender,
            ServerSelectionChangedEventArgs e)
        {
            this.UpdateSchedules(this.ServerSelectionViewModel.SelectedServerId);
        }

        private void OnSelectedServerConnectionStateChanged(
            object sender,
            ServerConnectionStateChangedEventArgs e)
        {
            // Only an authenticated server is queried. Any other connection state empties the list
            // right away.
            if (e.NewConnectionState == ServerConnectionState.Authenticated)
            {
                this.UpdateSchedules(this.ServerSelectionViewModel.SelectedServerId);
            }
            else
            {
                this.Schedules.Clear();
            }
        }

        private async Task AddScheduleAsync()
        {
            Log.Info("ControlEvent - Execute add schedule");

            // The new schedule is created as a Period schedule with the default name so that the
            // Period filter keeps it in the refreshed list.
            var newSchedule = await this.scheduleService.AddAsync(
                    this,
                    this.ServerSelectionViewModel.SelectedServerId,
                    new ScheduleConfigurationModel(
                        serverId: this.ServerSelectionViewModel.SelectedServerId)
                    {
                        Name = Resources.New_schedule,
                        ScheduleType = ScheduleTypeDto.Period
                    });

            // A fresh token is created here instead of calling UpdateSchedules, because the load
            // must be awaited before the new schedule can be looked up and selected.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = new CancellationTokenSource();
            var ct = this.cts.Token;

            await this.UpdateSchedulesAsync(this.ServerSelectionViewModel.SelectedServerId, ct);

            this.dispatcherService.DispatchOnUIThread(() =>
            {
                // The schedule returned by the server is matched by IsSameAs against the reloaded
                // rows. If no row matches, the selection is cleared.
                var scheduleItem = this.Schedules.FirstOrDefault(schedule => schedule.IsSameAs(newSchedule));
                if (!this.SelectedSchedules.Contains(scheduleItem))
                {
                    this.SelectedSchedules.Clear();

                    if (scheduleItem != null)
                    {
                        this.SelectedSchedules.Add(scheduleItem);
                    }
                }
            });
        }

        private async Task RemoveScheduleAsync()
        {
            Log.Info("ControlEvent - Execute remove schedule");

            // Starts as Yes. The removal continues only if the value is still Yes after the
            // confirmation box.
            var result = MessageBoxResult.Yes;
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                result = this.viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.SchedulesDialog_Delete_Confirm,
                    this.Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.ConfirmRemoveSelectedSchedule);
            });

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // The selected rows are cast to the model type here, so the selection is expected to
            // contain only schedule models.
            var schedules = this.SelectedSchedules.Cast<ScheduleConfigurationModel>().ToList();
            // When any selected schedule is in use, an error box with only an OK button is shown.
            // The method then continues only if the result is still Yes.
            if (schedules.Any(schedule => schedule?.IsInUse == true))
            {
                this.dispatcherService.DispatchOnUIThread(() =>
                {
                    result = this.viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Resources.SchedulesDialog_Delete_Schedule_In_Use_Error,
                        this.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.CannotRemoveScheduleInUse);
                });

                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            this.IsSearching = true;
            Log.Debug("Removing schedule from server.");
            // All selected schedules are sent in one call, and the server's returned list replaces
            // the rows. A null reply leaves the rows as they were.
            var retrievedSchedules = await this.scheduleService.RemoveAsync(
                                         this,
                                         this.ServerSelectionViewModel.SelectedServerId,
                                         DtoModelConverter.ConvertToDto(schedules));

            Log.Debug("Found {0} schedules.", retrievedSchedules?.Count);
            if (retrievedSchedules != null)
            {
                this.Schedules.Clear();
                this.Schedules.AddRange(retrievedSchedules
                    .Where(s => s.ScheduleType == ScheduleTypeDto.Period));
            }

            Log.Debug("Finished removing schedule. Client has {0} schedules.", this.Schedules.Count());
            this.IsSearching = false;
        }
    }
}
