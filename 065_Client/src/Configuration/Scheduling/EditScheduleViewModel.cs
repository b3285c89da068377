/*
 * Backs a weekly schedule editor. Seven per-day view models hold the selected timeslots for each
 * weekday, and a collection of dated exceptions holds per-date overrides. Assigning
 * ScheduleConfiguration copies its name at once. A background task then loads the weekday
 * timeslots into the day view models and merges the configuration's exceptions into
 * ScheduleExceptions, sending collection changes to the UI thread through the dispatcher. A newer
 * assignment cancels a pending load through the shared CancellationTokenSource. Add and remove
 * dialogs edit exceptions over date ranges, and UpdateScheduleConfiguration writes the edited
 * name, weekday slots and exceptions back into the same configuration object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Configuration.Scheduling.ScheduleExceptions;
using Client.Properties;

namespace Client.Configuration.Scheduling
{
    /// <summary>
    /// View model for the view EditSchedule.
    /// </summary>
    public class EditScheduleViewModel : ViewModelBase
	{
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;
        /// <summary>
        /// Factory for day view models. A weekday yields one of the seven weekly days, and null
        /// yields a free-standing day that GetScheduleException uses to show one exception date.
        /// </summary>
        private readonly Func<DayOfWeek?, DayScheduleViewModel> dayScheduleViewModelProvider;
        /// <summary>
        /// Factory for the exceptions dialog. The add path calls it with true and the remove path
        /// with false.
        /// </summary>
        private readonly Func<bool, ScheduleExceptionsDialogViewModel> scheduleExceptionsDialogViewModelProvider;
        /// <summary>
        /// Token source of the most recent configuration load. ScheduleConfigurationChanged
        /// cancels, disposes and replaces it, so only the latest load keeps going past its
        /// cancellation checks.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Creates new EditScheduleViewModel
        /// </summary>
        public EditScheduleViewModel(
            IDispatcherService dispatcherService,
            IViewService viewService,
            Func<DayOfWeek?, DayScheduleViewModel> dayScheduleViewModelProvider,
            Func<bool, ScheduleExceptionsDialogViewModel> scheduleExceptionsDialogViewModelProvider)
        {
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
            this.dayScheduleViewModelProvider = dayScheduleViewModelProvider;
            this.scheduleExceptionsDialogViewModelProvider = scheduleExceptionsDialogViewModelProvider;
            // Created before the commands, because the remove command's predicate reads this
            // collection.
            ScheduleExceptions = new ConcurrentObservableCollection<ScheduleExceptionModel>();
            // The seven day view models must exist before any configuration is assigned, since
            // loading writes into them.
            CreateWeekSchedule();
			// Remove is enabled only while at least one exception exists.
			RemoveScheduleExceptionsCommand = new RelayCommand(ShowRemoveScheduleExceptionsDialog, () => ScheduleExceptions.Any());
            AddScheduleExceptionsCommand = new RelayCommand(() => ShowAddScheduleExceptionsDialog());
            // Read once at construction from the current culture's first day of week.
            IsSundayFirst = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Sunday;

            // ScheduleName must be non-empty. The validation message comes from resources.
            RegisterValidators(
                () => ScheduleName, new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterName));
        }

		/// <summary>
        /// The command used for removing schedule exceptions.
        /// </summary>
        public ICommand RemoveScheduleExceptionsCommand { get; }

        /// <summary>
        /// The command used for adding schedule exceptions.
        /// </summary>
        public ICommand AddScheduleExceptionsCommand { get; }

        /// <summary>
        /// The schedule configuration.
        /// </summary>
        public ScheduleConfigurationModel ScheduleConfiguration
        {
            get => Get<ScheduleConfigurationModel>();
            set
            {
                Set(value);
                // Runs after Set, so the new value is already stored when the reload starts.
                // Assigning null clears the name, every weekday selection and all shown
                // exceptions.
                ScheduleConfigurationChanged(value);
            }
        }

        /// <summary>
        /// The name of the schedule.
        /// </summary>
        public string ScheduleName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// The monday schedule view model.
        /// </summary>
        public DayScheduleViewModel Monday
        {
            get => Get<DayScheduleViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// The tuesday schedule view model.
        /// </summary>
        public DayScheduleViewModel Tuesday
        {
            get => Get<DayScheduleViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// The wednesday schedule view model.
        /// </summary>
        public DayScheduleViewModel Wednesday
        {
            get => Get<DayScheduleViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// The thursday schedule view model.
        /// </summary>
        public DayScheduleViewModel Thursday
        {
            get => Get<DayScheduleViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// The friday schedule view model.
        /// </summary>
        public DayScheduleViewModel Friday
        {
            get => Get<DayScheduleViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// The saturday schedule view model.
        /// </summary>
        public DayScheduleViewModel Saturday
        {
            get => Get<DayScheduleViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// The sunday schedule view model.
        /// </summary>
        public DayScheduleViewModel Sunday
        {
            get => Get<DayScheduleViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// True if the sunday is first in the week.
        /// </summary>
        public bool IsSundayFirst
        {
            get => Get<bool>();
            set => Set(value);
        }

		/// <summary>
		/// The schedule exceptions.
		/// </summary>
		public ConcurrentObservableCollection<ScheduleExceptionModel> ScheduleExceptions
		{
			get => Get<ConcurrentObservableCollection<ScheduleExceptionModel>>();
			set => Set(value);
		}

        /// <summary>
        /// Controls whether to show the calendar or not.
        /// </summary>
        public bool ShowCalendar
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The selected schedule exception.
        /// </summary>
        public DayScheduleViewModel SelectedScheduleException
        {
            // Day view model built for the exception date picked in the calendar, or null when
            // none is picked. Its edits are copied back into ScheduleExceptions before it is
            // replaced and before the configuration is updated.
            get => Get<DayScheduleViewModel>();
            set => Set(value);
        }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            // The calendar is shown only once the view has loaded.
            ShowCalendar = true;
        }

	    /// <summary>
        /// Shows schedule exception if it exists, otherwise shows dialog for adding a new schedule exception.
        /// </summary>
        public void ShowOrAddScheduleException(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return;
            }

            // Saves the slots edited for the previously selected exception first, then rebuilds
            // the selection for the new date. The selection becomes null if that date has no
            // exception.
            dispatcherService.DispatchOnUIThread(() =>
            {
                UpdateScheduleException(SelectedScheduleException);
                SelectedScheduleException = GetScheduleException(dateTime);
            });

            // A date without an exception opens the add dialog, with its range preset to that
            // date.
            if (SelectedScheduleException == null)
            {
                ShowAddScheduleExceptionsDialog(dateTime);
            }
        }

		/// <summary>
		/// Update the target schedule with the given timeslots.
		/// </summary>
		public void PasteTimeslots(IEnumerable<TimeslotModel> timeslotsToPaste, DayScheduleViewModel targetSchedule)
		{
			// Pasted slots are matched to the target day's own slot objects by hour and minute.
			// Slots copied from another day therefore select the equivalent entries here.
			UpdateSelectedTimeslots(targetSchedule, timeslotsToPaste);
		}

        /// <summary>
        /// Update the current schedule configuration.
        /// </summary>
        public void UpdateScheduleConfiguration()
        {
            // Writes the edits into the existing configuration object in place, so
            // ScheduleConfiguration must be non-null here.
            ScheduleConfiguration.Name = ScheduleName;
            UpdateScheduleConfigurationWeekDays();
            UpdateScheduleConfigurationScheduleExceptions();
        }

        private void UpdateScheduleConfigurationWeekDays()
        {
            // The configuration's weekly list is rebuilt from scratch. All seven days' selected
            // slots are appended, Monday through Sunday.
            ScheduleConfiguration.Timeslots.Clear();

			dispatcherService.DispatchOnUIThread(
				() =>
				{
					ScheduleConfiguration.Timeslots.AddRange(Monday.SelectedTimeslots?.Cast<TimeslotModel>());
					ScheduleConfiguration.Timeslots.AddRange(Tuesday.SelectedTimeslots?.Cast<TimeslotModel>());
					ScheduleConfiguration.Timeslots.AddRange(Wednesday.SelectedTimeslots?.Cast<TimeslotModel>());
					ScheduleConfiguration.Timeslots.AddRange(Thursday.SelectedTimeslots?.Cast<TimeslotModel>());
					ScheduleConfiguration.Timeslots.AddRange(Friday.SelectedTimeslots?.Cast<TimeslotModel>());
					ScheduleConfiguration.Timeslots.AddRange(Saturday.SelectedTimeslots?.Cast<TimeslotModel>());
					ScheduleConfiguration.Timeslots.AddRange(Sunday.SelectedTimeslots?.Cast<TimeslotModel>());
				});
        }

        private void UpdateScheduleConfigurationScheduleExceptions()
        {
            // Flushes pending edits on the selected exception day into ScheduleExceptions, so they
            // are included in the copy below.
            UpdateScheduleException(SelectedScheduleException);

            ScheduleConfiguration.ScheduleExceptions.Clear();

            // Each exception is copied into a new model that carries the configuration's ServerId
            // and a date truncated to midnight. ToList snapshots both the exceptions and each slot
            // list before copying.
            foreach (var exception in ScheduleExceptions.ToList())
            {
                var newException = new ScheduleExceptionModel(null, null, ScheduleConfiguration.ServerId) { ActiveDate = exception.ActiveDate.Date };
                newException.Timeslots.AddRange(exception.Timeslots.ToList());
                ScheduleConfiguration.ScheduleExceptions.Add(newException);
            }
        }

        private void UpdateScheduleException(DayScheduleViewModel dayScheduleViewModel)
        {
            // Nothing is saved when no exception day is selected or the selected day has no slot
            // list.
            if (dayScheduleViewModel?.SelectedTimeslots == null)
            {
                return;
            }

            // Matches by calendar date only. A date with no matching exception leaves the
            // collection unchanged.
            var exceptionToUpdate = ScheduleExceptions.FirstOrDefault(d => d.ActiveDate.Date == dayScheduleViewModel.ActiveDate.Date);

            if (exceptionToUpdate == null)
            {
                return;
            }

            // Replaces the slots instead of merging them, so slots deselected in the day view are
            // dropped from the exception.
            exceptionToUpdate.Timeslots.Clear();
            exceptionToUpdate.Timeslots.AddRange(dayScheduleViewModel.SelectedTimeslots?.Cast<TimeslotModel>());
        }

        /// <summary>
        /// The whole update runs inside a dispatcher call on the UI thread, because it changes the
        /// bound exceptions collection.
        /// </summary>
        private void UpdateScheduleExceptions(ScheduleConfigurationModel scheduleConfiguration, CancellationToken ct)
        {
            dispatcherService.DispatchOnUIThread(() =>
            {
                // The calendar is hidden while the collection changes. The finally block shows it
                // again even when the update returns early on cancellation or throws partway.
                ShowCalendar = false;

                try
                {
                    // A configuration with no exception list, or a null configuration, clears
                    // every shown exception.
                    if (scheduleConfiguration?.ScheduleExceptions == null)
                {
                        ScheduleExceptions.Clear();
                        return;
                }

                // Cancellation is checked before the merge and again before the pruning, so a
                // superseded load stops at the next step.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                    // Merging first and pruning second means exceptions present in both lists
                    // remain the same objects and are updated in place.
                    AddOrUpdateScheduleExceptions(scheduleConfiguration);

                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }

                    RemoveScheduleExceptions(scheduleConfiguration);
                }
                finally
                {
                    ShowCalendar = true;
                    // Drops the open exception day, since it was built from exception data that
                    // may have just been replaced or removed.
                    SelectedScheduleException = null;
                }
            });
        }

        private void UpdateSelectedTimeslotsInWeekly(ScheduleConfigurationModel scheduleConfiguration)
        {
            // Each weekday receives only the configuration slots whose Weekday matches it. A null
            // configuration or slot list passes null, which clears that day's selection.
            UpdateSelectedTimeslots(Monday, scheduleConfiguration?.Timeslots?.Where(t => t.Weekday.GetValueOrDefault() == DayOfWeek.Monday));
            UpdateSelectedTimeslots(Tuesday, scheduleConfiguration?.Timeslots?.Where(t => t.Weekday.GetValueOrDefault() == DayOfWeek.Tuesday));
            UpdateSelectedTimeslots(Wednesday, scheduleConfiguration?.Timeslots?.Where(t => t.Weekday.GetValueOrDefault() == DayOfWeek.Wednesday));
            UpdateSelectedTimeslots(Thursday, scheduleConfiguration?.Timeslots?.Where(t => t.Weekday.GetValueOrDefault() == DayOfWeek.Thursday));
            UpdateSelectedTimeslots(Friday, scheduleConfiguration?.Timeslots?.Where(t => t.Weekday.GetValueOrDefault() == DayOfWeek.Friday));
            UpdateSelectedTimeslots(Saturday, scheduleConfiguration?.Timeslots?.Where(t => t.Weekday.GetValueOrDefault() == DayOfWeek.Saturday));
            // Like the other days, this uses GetValueOrDefault, so a slot with no weekday is
            // matched here; GetValueOrDefault maps a missing weekday to Sunday,
            // the default of DayOfWeek.
            UpdateSelectedTimeslots(Sunday, scheduleConfiguration?.Timeslots?.Where(t => t.Weekday.GetValueOrDefault() == DayOfWeek.Sunday));
        }

        private void UpdateSelectedTimeslots(DayScheduleViewModel viewModel, IEnumerable<TimeslotModel> timeslots)
        {
            // Null input clears the day's selection on the UI thread.
            if (timeslots == null)
            {
                dispatcherService.DispatchOnUIThread(() => { viewModel.SelectedTimeslots.Clear(); });
                return;
            }

            // Maps each incoming slot to the day's own AllTimeslots entry with the same hour and
            // minute. For example, an incoming 08:30 slot selects the 08:30 entry, and a slot with
            // no matching entry yields null. The mapping is built before dispatching, so only the
            // collection changes run on the UI thread.
            var timeslotsToSelect = timeslots.Select(timeslot => viewModel.AllTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute)).ToList();

            dispatcherService.DispatchOnUIThread(() =>
            {
                // Replaces the whole selection, so slots selected earlier do not survive.
                viewModel.SelectedTimeslots.Clear();

                foreach (var timeslotToSelect in timeslotsToSelect)
                {
                    viewModel.SelectedTimeslots.Add(timeslotToSelect);
                }
            });
        }

        private void ShowAddScheduleExceptionsDialog(DateTime? dateTime = null)
        {
            // Start and end default to the clicked date, or to the current time when no date is
            // given. Only their date parts are used afterwards.
            var scheduleExceptionsDialogViewModel = scheduleExceptionsDialogViewModelProvider(true);
            scheduleExceptionsDialogViewModel.StartDateLocal = dateTime != null ? dateTime.Value.Date : DateTime.Now;
            scheduleExceptionsDialogViewModel.EndDateLocal = dateTime != null ? dateTime.Value.Date : DateTime.Now;

            var dialogResult = viewService.ShowDialog<ScheduleExceptionsDialog>(this, scheduleExceptionsDialogViewModel);

            // A dialog closed without confirming returns false or null and changes nothing.
            if (!dialogResult.GetValueOrDefault())
            {
                return;
            }

			// Every date from start through end gets the slots selected in the dialog's day view.
			// Those slots replace whatever an existing exception on that date had.
			dispatcherService.DispatchOnUIThread(() =>
			{
                ShowCalendar = false;
				AddOrUpdateScheduleExceptions(
				                              scheduleExceptionsDialogViewModel.StartDateLocal.Date,
                    scheduleExceptionsDialogViewModel.EndDateLocal.Date,
                    scheduleExceptionsDialogViewModel.ScheduleException);
                ShowCalendar = true;
                SelectedScheduleException = null;
            });
        }

        private void ShowRemoveScheduleExceptionsDialog()
        {
            var scheduleExceptionsDialogViewModel = scheduleExceptionsDialogViewModelProvider(false);
            // The range defaults to the selected exception's date, or to now when nothing is
            // selected.
            scheduleExceptionsDialogViewModel.StartDateLocal = SelectedScheduleException?.ActiveDate.Date ?? DateTime.Now;
            scheduleExceptionsDialogViewModel.EndDateLocal = SelectedScheduleException?.ActiveDate.Date ?? DateTime.Now;

            var dialogResult = viewService.ShowDialog<ScheduleExceptionsDialog>(this, scheduleExceptionsDialogViewModel);

            if (!dialogResult.GetValueOrDefault())
            {
                return;
            }

			dispatcherService.DispatchOnUIThread(() =>
			{
                ShowCalendar = false;
				// Removes the exception on each date of the range. Dates without an exception are
				// skipped.
				RemoveScheduleExceptions(scheduleExceptionsDialogViewModel.StartDateLocal.Date, scheduleExceptionsDialogViewModel.EndDateLocal.Date);
                ShowCalendar = true;
                SelectedScheduleException = null;
            });
        }

        /// <summary>
        /// Builds a fresh day view model with no weekday for the date's exception, selecting its
        /// non-null slots. Returns null when the date is null or has no exception.
        /// </summary>
        private DayScheduleViewModel GetScheduleException(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return null;
            }

            var scheduleExceptionModel = ScheduleExceptions.FirstOrDefault(d => d.ActiveDate.Date == dateTime.Value.Date);

            if (scheduleExceptionModel == null)
            {
                return null;
            }

            // Null slots are filtered out before selecting.
            var timeslots = scheduleExceptionModel.Timeslots.Where(t => t != null).ToList();
            var dayScheduleViewModel = dayScheduleViewModelProvider(null);
            dayScheduleViewModel.ActiveDate = scheduleExceptionModel.ActiveDate.Date;
            UpdateSelectedTimeslots(dayScheduleViewModel, timeslots);
            return dayScheduleViewModel;
        }

        private void AddOrUpdateScheduleExceptions(DateTime startDate, DateTime endDate, DayScheduleViewModel dayScheduleViewModel)
        {
            // Covers every whole day from start to end, inclusive. For example, a start on the 3rd
            // and an end on the 5th gives period.Days of 2, so the loop visits offsets 0, 1 and 2.
            // An end before the start gives a negative Days value and no iterations.
            var period = endDate - startDate;

            for (var day = 0; day <= period.Days; day++)
            {
                var dateToAdd = startDate + TimeSpan.FromDays(day);
                AddOrUpdateScheduleException(dateToAdd, dayScheduleViewModel);
            }
        }
        
        private void AddOrUpdateScheduleException(DateTime dateToAdd, DayScheduleViewModel dayScheduleViewModel)
        {
            // Nothing is added when the dialog's day view has no slot list.
            if (dayScheduleViewModel?.SelectedTimeslots == null)
            {
                return;
            }

            // dateToAdd is already a whole date here, so it compares directly against
            // ActiveDate.Date.
            var exceptionToUpdate = ScheduleExceptions.FirstOrDefault(o => o.ActiveDate.Date == dateToAdd);

            if (exceptionToUpdate == null)
            {
                // New exceptions take the current configuration's ServerId, so
                // ScheduleConfiguration must be set before adding.
                exceptionToUpdate = new ScheduleExceptionModel(null, null, ScheduleConfiguration.ServerId) { ActiveDate = dateToAdd };
                ScheduleExceptions.Add(exceptionToUpdate);
            }

            exceptionToUpdate.Timeslots.Clear();
            exceptionToUpdate.Timeslots.AddRange(dayScheduleViewModel.SelectedTimeslots?.Cast<TimeslotModel>());
        }

        private void AddOrUpdateScheduleExceptions(ScheduleConfigurationModel scheduleConfiguration)
        {
            // Merges the loaded configuration's exceptions into the shown collection. A match
            // needs both the same date and the configuration's ServerId. A match has its slots
            // replaced; otherwise a new model is added under that ServerId with a date-only
            // ActiveDate.
            foreach (var scheduleException in scheduleConfiguration.ScheduleExceptions.ToList())
            {
                var existingScheduleException = ScheduleExceptions.FirstOrDefault(o => o.ActiveDate.Date == scheduleException.ActiveDate.Date && o.ServerId == scheduleConfiguration.ServerId);

                if (existingScheduleException != null)
                {
                    existingScheduleException.Timeslots.Clear();
                    existingScheduleException.Timeslots.AddRange(scheduleException.Timeslots.ToList());
                }
                else
                {
                    var newScheduleException = new ScheduleExceptionModel(null, null, scheduleConfiguration.ServerId) { ActiveDate = scheduleException.ActiveDate.Date };
                    newScheduleException.Timeslots.AddRange(scheduleException.Timeslots.ToList());
                    ScheduleExceptions.Add(newScheduleException);
                }
            }
        }

        private void RemoveScheduleExceptions(DateTime startDate, DateTime endDate)
        {
            var period = endDate - startDate;

            for (var day = 0; day <= period.Days; day++)
            {
                var dateToRemove = startDate + TimeSpan.FromDays(day);
                // Matches by date only, and removes at most one exception per day, the first one
                // found.
                var exceptionToRemove = ScheduleExceptions.FirstOrDefault(o => o.ActiveDate.Date == dateToRemove);

                if (exceptionToRemove != null)
                {
                    ScheduleExceptions.Remove(exceptionToRemove);
                }
            }
        }

        private void RemoveScheduleExceptions(ScheduleConfigurationModel scheduleConfiguration)
        {
            // Keeps shown exceptions that have a counterpart in the configuration with the same
            // date and ServerId, and removes all others.
            var scheduleExceptions = scheduleConfiguration.ScheduleExceptions.ToList();
            foreach (var exceptionToRemove in ScheduleExceptions.Where(o => scheduleExceptions.All(s => s.ActiveDate.Date != o.ActiveDate.Date || s.ServerId != o.ServerId)))
            {
                ScheduleExceptions.Remove(exceptionToRemove);
            }
        }

        private void ScheduleConfigurationChanged(ScheduleConfigurationModel scheduleConfiguration)
        {
            // Cancels any load still running for an earlier configuration before starting a new
            // one.
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
                cts = null;
            }

            cts = new CancellationTokenSource();
            var ct = cts.Token;
            
            // The name is set immediately on the calling thread. The slower slot and exception
            // loads follow on a background task.
            ScheduleName = scheduleConfiguration?.Name;

            RunScheduleConfigurationChangedTask(scheduleConfiguration, ct);
        }

        private void RunScheduleConfigurationChangedTask(ScheduleConfigurationModel scheduleConfiguration, CancellationToken ct)
        {
            // The token is checked before each step. Passing it to Task.Run also keeps the task
            // from starting at all if cancellation comes first.
            Task.Run(() =>
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                // Weekly slots are loaded before exceptions.
                UpdateSelectedTimeslotsInWeekly(scheduleConfiguration);

                if (ct.IsCancellationRequested)
                {
                    return;
                }

                UpdateScheduleExceptions(scheduleConfiguration, ct);
            }, ct);
        }

        private void CreateWeekSchedule()
        {
            // Each weekly day is created for its DayOfWeek and then labelled with its localized
            // name from resources.
            Monday = dayScheduleViewModelProvider(DayOfWeek.Monday);
            Tuesday = dayScheduleViewModelProvider(DayOfWeek.Tuesday);
            Wednesday = dayScheduleViewModelProvider(DayOfWeek.Wednesday);
            Thursday = dayScheduleViewModelProvider(DayOfWeek.Thursday);
            Friday = dayScheduleViewModelProvider(DayOfWeek.Friday);
            Saturday = dayScheduleViewModelProvider(DayOfWeek.Saturday);
            Sunday = dayScheduleViewModelProvider(DayOfWeek.Sunday);

            Monday.DayName = Resources.EditScheduleViewModel_Monday;
            Tuesday.DayName = Resources.EditScheduleViewModel_Tuesday;
            Wednesday.DayName = Resources.EditScheduleViewModel_Wednesday;
            Thursday.DayName = Resources.EditScheduleViewModel_Thursday;
            Friday.DayName = Resources.EditScheduleViewModel_Friday;
            Saturday.DayName = Resources.EditScheduleViewModel_Saturday;
            Sunday.DayName = Resources.EditScheduleViewModel_Sunday;
        }
    }
}
