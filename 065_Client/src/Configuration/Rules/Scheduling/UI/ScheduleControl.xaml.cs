/*
 * Lets the user pick one schedule for a server: the Never or Always schedule through radio
 * buttons, or a Main schedule from a combo box, with dialogs to add and edit Main schedules.
 * Schedules for SelectedServerId are fetched from IScheduleService on load, when the server id
 * changes after load, and whenever the service raises ScheduleChanged. UpdateScheduleView rebuilds
 * the Main-only Schedules view and restores the selection by Id. Radio clicks, combo selection,
 * add and edit raise Changed through SendChangedEvent, which stays silent while suppressEvents is
 * set during a refresh. The two converters at the end map a checked flag plus a non-empty view to
 * true, and a ScheduleModel to whether it has a given ScheduleType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.UI;
using Client.Configuration.Schedules.UI.ScheduleDetails;
using Client.Common.UI.ValidationRules;
using System.Windows.Data;
using System.ComponentModel;

namespace Client.Configuration.Rules.Scheduling.UI
{
    // inside the namespace: the schedules page's IScheduleService, not Rules.Scheduling.IScheduleService of the parent namespace
    using Client.Configuration.Schedules;
    // and the current detail, not the older Schedules.ScheduleDetailViewModel that the using above brings in
    using ScheduleDetailViewModel = Client.Configuration.Schedules.UI.ScheduleDetails.ScheduleDetailViewModel;

    public partial class ScheduleControl : UserControl
    {
        /// <summary>
        /// This and the next three services are resolved from ServiceLocator only outside design
        /// mode, so in the designer they stay null.
        /// </summary>
        private readonly IScheduleService scheduleService;
        private readonly Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> scheduleDetailViewModelProvider;
        private readonly Func<ScheduleDetailViewModel, ScheduleEditorDialogViewModel> scheduleEditorDialogViewModelProvider;
        private readonly IViewService viewService;

        /// <summary>
        /// Filled by PopulateNewScheduleMenuItems in the constructor and exposed read-only through
        /// NewScheduleMenuItems.
        /// </summary>
        private readonly List<NewScheduleMenuItem> newScheduleMenuItems = new List<NewScheduleMenuItem>();

        /// <summary>
        /// Holds a selection requested through SelectSchedule before both the Never and Always
        /// schedules are loaded; UpdateScheduleView replays it once, when nothing else ends up
        /// selected, and then clears it.
        /// </summary>
        private ScheduleModel savedConfigurationModel;
        /// <summary>
        /// Last unfiltered list from the service, including the Override schedules that the
        /// Schedules view hides; CreateScheduleDetailViewModelParameters takes the Override entries
        /// from here.
        /// </summary>
        private IList<ScheduleModel> allDbSchedules = new List<ScheduleModel>();
        /// <summary>
        /// Set only while UpdateSchedulesAsync replaces the view, so selection changes caused by
        /// the refresh do not raise Changed.
        /// </summary>
        private bool suppressEvents;

        public static readonly DependencyProperty SchedulesProperty = DependencyProperty.Register(nameof(Schedules), typeof(ListCollectionView), typeof(ScheduleControl));
        public static readonly DependencyProperty SelectedScheduleProperty = DependencyProperty.Register(nameof(SelectedSchedule), typeof(ScheduleModel), typeof(ScheduleControl));
        public static readonly DependencyProperty IsShowingNeverProperty = DependencyProperty.Register(nameof(IsShowingNever), typeof(bool), typeof(ScheduleControl));
        public static readonly DependencyProperty IsOnlyAlwaysEnabledProperty = DependencyProperty.Register(nameof(IsOnlyAlwaysEnabled), typeof(bool), typeof(ScheduleControl));
        public static readonly DependencyProperty OwnerProperty = DependencyProperty.Register(nameof(Owner), typeof(Window), typeof(ScheduleControl));
        /// <summary>
        /// Defaults to ServerId.Empty, which the load and ScheduleChanged paths treat as no server
        /// to fetch for; SelectedServerChanged reloads the list when the id changes.
        /// </summary>
        private static readonly DependencyProperty SelectedServerIdProperty = DependencyProperty.Register(nameof(SelectedServerId), typeof(ServerId), typeof(ScheduleControl), new PropertyMetadata(ServerId.Empty, SelectedServerChanged));

        public ScheduleControl()
        {
            InitializeComponent();

            // Skipping the service lookups keeps the control constructible in the designer; the
            // commands and menu items below are still created there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                scheduleService = ServiceLocator.Get<IScheduleService>();
                scheduleDetailViewModelProvider = ServiceLocator.Get<Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel>>();
                scheduleEditorDialogViewModelProvider = ServiceLocator.Get<Func<ScheduleDetailViewModel, ScheduleEditorDialogViewModel>>();
                viewService = ServiceLocator.Get<IViewService>();
            }

            // CanExecuteAdd enables both add commands only while CustomRadio is checked.
            AddWeekScheduleCommand = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Week), CanExecuteAdd);
            AddDayScheduleCommand = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Day), CanExecuteAdd);

            // Must run after the command assignments, since the menu items are built from these
            // two commands.
            PopulateNewScheduleMenuItems();
        }

        /// <summary>
        /// Raised through SendChangedEvent after a radio click, combo selection, add or edit, never
        /// during UpdateSchedulesAsync.
        /// </summary>
        public event EventHandler Changed;

        public ICommand AddWeekScheduleCommand { get; }

        public ICommand AddDayScheduleCommand { get; }

        public ListCollectionView Schedules
        {
            get { return (ListCollectionView)GetValue(SchedulesProperty); }
            private set { SetValue(SchedulesProperty, value); }
        }

        public ScheduleModel SelectedSchedule
        {
            get { return (ScheduleModel)GetValue(SelectedScheduleProperty); }
            set { SetValue(SelectedScheduleProperty, value); }
        }

        public ReadOnlyCollection<NewScheduleMenuItem> NewScheduleMenuItems => newScheduleMenuItems.AsReadOnly();

        public bool IsShowingNever
        {
            get { return (bool)GetValue(IsShowingNeverProperty); }
            set { SetValue(IsShowingNeverProperty, value); }
        }

        // Setting this flag to true will always select Always and will hide the ComboBox and other schedule selectors.
        public bool IsOnlyAlwaysEnabled
        {
            get { return (bool)GetValue(IsOnlyAlwaysEnabledProperty); }
            set { SetValue(IsOnlyAlwaysEnabledProperty, value); }
        }

        public Window Owner
        {
            get { return (Window)GetValue(OwnerProperty); }
            set { SetValue(OwnerProperty, value); }
        }

        public ServerId SelectedServerId
        {
            get { return (ServerId)GetValue(SelectedServerIdProperty); }
            set { SetValue(SelectedServerIdProperty, value); }
        }

        /// <summary>
        /// Selects the loaded model whose Id matches schedule, so SelectedSchedule refers to an
        /// object from the current list rather than the caller's instance. With IsOnlyAlwaysEnabled
        /// the Always schedule is chosen whatever the argument. If Never or Always is not loaded
        /// yet, the request is parked in savedConfigurationModel for UpdateScheduleView to replay.
        /// Once both are loaded, schedule must not be null, and an Id found nowhere leaves
        /// SelectedSchedule unchanged.
        /// </summary>
        internal void SelectSchedule(ScheduleModel schedule)
        {
            ScheduleModel neverSchedule = GetSchedule(ScheduleType.Never);
            ScheduleModel alwaysSchedule = GetSchedule(ScheduleType.Always);

            if (IsOnlyAlwaysEnabled && alwaysSchedule != null)
            {
                SelectedSchedule = alwaysSchedule;
                return;
            }

            if (neverSchedule == null || alwaysSchedule == null)
            {
                savedConfigurationModel = schedule;
                return;
            }

            if (schedule.Id == neverSchedule.Id)
            {
                SelectedSchedule = neverSchedule;
                return;
            }

            if (schedule.Id == alwaysSchedule.Id)
            {
                SelectedSchedule = alwaysSchedule;
                return;
            }

            // Any other Id is looked up among the combo box items, the Main schedules it shows.
            foreach (ScheduleModel matchingSchedule in ComboBoxSchedules.Items)
            {
                if (matchingSchedule.Id == schedule.Id)
                {
                    SelectedSchedule = matchingSchedule;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns false when nothing is selected and, if SelectedSchedule is data-bound, marks
        /// that binding invalid with a NotNullValidationRule error so Validation.HasError becomes
        /// true for it; the radio handlers clear that mark through ClearNotSelected.
        /// </summary>
        internal bool ValidateSelected()
        {
            if (SelectedSchedule == null)
            {
                var selectedScheduleBindingExpression = GetSelectedBinding();
                if (selectedScheduleBindingExpression != null)
                {
                    Validation.MarkInvalid(selectedScheduleBindingExpression, new ValidationError(new NotNullValidationRule(), selectedScheduleBindingExpression));
                }

                return false;
            }

            return true;
        }

        private static void SelectedServerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ScheduleControl control = (ScheduleControl)sender;
            // Before the control is loaded UserControl_Loaded does the first fetch, so a change
            // here reloads only once loaded and with an Owner to pass to the service.
            if (control.IsLoaded && control.Owner != null)
            {
                control.UpdateSchedulesAsync(control.Owner).CrashOnFaulted();
            }
        }

        private static IList<ScheduleModel> ToList(ListCollectionView collectionView)
        {
            var list = new List<ScheduleModel>();
            if (collectionView != null)
            {
                foreach (ScheduleModel x in collectionView)
                {
                    list.Add(x);
                }
            }
            return list;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Fixes the combo box's width to its laid-out width, at least 120, so later changes to
            // its items do not resize it.
            ComboBoxSchedules.Width = Math.Max(120, ComboBoxSchedules.ActualWidth);

            // Paired with the removal in OnUnloaded; a control that is loaded again subscribes
            // again.
            scheduleService.ScheduleChanged += OnScheduleChanged;

            if (SelectedServerId != ServerId.Empty)
            {
                UpdateSchedulesAsync(Owner).CrashOnFaulted();
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            scheduleService.ScheduleChanged -= OnScheduleChanged;
        }

        private void OnScheduleChanged(object sender, EventArgs e)
        {
            // Every schedule change reported by the service triggers a full reload for the current
            // server.
            if (SelectedServerId != ServerId.Empty)
            {
                UpdateSchedulesAsync(Owner).CrashOnFaulted();
            }
        }

        private void NeverRadio_Click(object sender, RoutedEventArgs e)
        {
            // GetSchedule returns null when no Never schedule is loaded, which clears the
            // selection.
            ScheduleModel neverSchedule = GetSchedule(ScheduleType.Never);
            SelectedSchedule = neverSchedule;
            // A choice has now been made, so any invalid mark left by ValidateSelected is removed.
            ClearNotSelected(GetSelectedBinding());
            SendChangedEvent();
        }

        private void AlwaysRadio_Click(object sender, RoutedEventArgs e)
        {
            ScheduleModel alwaysSchedule = GetSchedule(ScheduleType.Always);
            SelectedSchedule = alwaysSchedule;
            ClearNotSelected(GetSelectedBinding());
            SendChangedEvent();
        }

        private void CustomRadio_Click(object sender, RoutedEventArgs e)
        {
            var schedule = ComboBoxSchedules.SelectedItem as ScheduleModel;
            // With nothing chosen in the combo box yet, its first item is picked and becomes the
            // selection.
            if (schedule == null)
            {
                ComboBoxSchedules.SelectedIndex = 0;
                schedule = ComboBoxSchedules.SelectedItem as ScheduleModel;
            }
            SelectedSchedule = schedule;
            ClearNotSelected(GetSelectedBinding());
            SendChangedEvent();
        }

        private BindingExpression GetSelectedBinding()
        {
            return BindingOperations.GetBindingExpression(this, SelectedScheduleProperty);
        }

        private static void ClearNotSelected(BindingExpression bindingExpression)
        {
            if (bindingExpression != null)
            {
                Validation.ClearInvalid(bindingExpression);
            }
        }

        /// <summary>
        /// Builds a Main schedule with a null Id for SelectedServerId, with its default name and
        /// time slots from SchedulesHelper, and edits it in the modal ScheduleEditorDialog. Only on
        /// OK is it sent to the service; after a successful add the list is reloaded so the new
        /// schedule can be selected by the Id the service returned. Changed is raised on OK even
        /// when the add returns null.
        /// </summary>
        private async Task AddScheduleAsync(TimeSlotType timeSlotType)
        {
            var schedule = new ScheduleModel(null, SelectedServerId)
            {
                Name = SchedulesHelper.GetDefaultScheduleName(timeSlotType, ScheduleType.Main),
                ScheduleType = ScheduleType.Main,
                TimeSlotType = timeSlotType
            };
            SchedulesHelper.AddMissingWeekTimeSlots(schedule);

            ScheduleDetailViewModel scheduleDetailsViewModel = scheduleDetailViewModelProvider(CreateScheduleDetailViewModelParameters(schedule));
            var viewModel = scheduleEditorDialogViewModelProvider(scheduleDetailsViewModel);

            // Only a true result goes on; false or null adds nothing and raises no event.
            bool? result = viewService.ShowDialog<ScheduleEditorDialog>(Owner, viewModel);
            if (result == true)
            {
                ScheduleModel addedSchedule = await scheduleService.AddAsync(Owner, SelectedServerId, viewModel.ScheduleDetailViewModel.ScheduleModel);
                if (addedSchedule != null)
                {
                    Log.Info("Added schedule " + addedSchedule.Name);
                    await UpdateSchedulesAsync(Owner);
                    // FindById searches the Schedules view that the reload above has just
                    // replaced.
                    SelectedSchedule = FindById(addedSchedule.Id);
                }
                SendChangedEvent();
            }
        }

        private void ExecuteEditSchedule(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Edit button pressed");
            ExecuteEditScheduleAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Edits a clone, so cancelling the dialog leaves the selected model untouched. On OK it
        /// saves, refetches and rebuilds the view through UpdateScheduleView directly rather than
        /// through UpdateSchedulesAsync, so suppressEvents is not set here, then reselects the
        /// edited schedule by Id and raises Changed.
        /// </summary>
        private async Task ExecuteEditScheduleAsync()
        {
            // CanExecuteEdit enables the command only while CustomRadio is checked and a schedule
            // is selected.
            Asserter.Requires(SelectedSchedule != null);
            var schedule = (ScheduleModel)SelectedSchedule.Clone();

            ScheduleDetailViewModel scheduleDetailsViewModel = scheduleDetailViewModelProvider(CreateScheduleDetailViewModelParameters(schedule));
            var viewModel = scheduleEditorDialogViewModelProvider(scheduleDetailsViewModel);

            bool? result = viewService.ShowDialog<ScheduleEditorDialog>(Owner, viewModel);
            if (result == true)
            {
                await scheduleService.UpdateAsync(Owner, SelectedServerId, viewModel.ScheduleDetailViewModel.ScheduleModel);
                IList<ScheduleModel> refreshedSchedules = await scheduleService.GetSchedulesAsync(Owner, SelectedServerId);
                if (refreshedSchedules != null)
                {
                    UpdateScheduleView(refreshedSchedules);
                }
                SelectedSchedule = FindById(viewModel.ScheduleDetailViewModel.ScheduleModel.Id);
                SendChangedEvent();
            }
        }

        private bool CanExecuteAdd()
        {
            return CustomRadio.IsChecked.Value;
        }

        /// <summary>
        /// Marking the query handled stops the routed CanExecute request here instead of letting it
        /// bubble to ancestors.
        /// </summary>
        private void CanExecuteEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CustomRadio.IsChecked.Value && SelectedSchedule != null;
            e.Handled = true;
        }

        /// <summary>
        /// suppressEvents spans the await and the view swap; InvalidateRequerySuggested then asks
        /// WPF to re-query CanExecute, so the edit command reflects the new selection.
        /// </summary>
        private async Task UpdateSchedulesAsync(Window owner)
        {
            suppressEvents = true;
            UpdateScheduleView(await scheduleService.GetSchedulesAsync(owner, SelectedServerId));
            suppressEvents = false;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// A null list changes nothing. Otherwise the view is rebuilt over a new collection holding
        /// only-visible Main schedules, the previous selection is written back, and a selected Main
        /// schedule is swapped for the combo box item with the same Id so SelectedSchedule points
        /// into the current list.
        /// </summary>
        private void UpdateScheduleView(IList<ScheduleModel> schedulesList)
        {
            if (schedulesList == null)
            {
                return;
            }

            allDbSchedules = schedulesList;

            var schedulesView = new ListCollectionView(new ObservableCollection<ScheduleModel>(schedulesList));

            // Captured before Schedules is replaced and written back after it, so the selection
            // survives the swap of the view.
            ScheduleModel selected = SelectedSchedule;
            schedulesView.Filter = delegate (object item)
            {
                var schedule = item as ScheduleModel;
                return schedule != null && schedule.ScheduleType == ScheduleType.Main;
            };
            Schedules = schedulesView;
            SelectedSchedule = selected;
            if (SelectedSchedule == null && savedConfigurationModel != null) // if deleted schedule was selected
            {
                SelectSchedule(savedConfigurationModel); // Try to set to saved schedule
                savedConfigurationModel = null;
            }

            if (SelectedSchedule != null && SelectedSchedule.ScheduleType == ScheduleType.Main) // if custom schedule is selected just set SelectedSchedule again to that custom schedule
            {
                foreach (var schedule in ComboBoxSchedules.Items)
                {
                    var s = schedule as ScheduleModel;
                    if (s != null && s.Id == SelectedSchedule.Id)
                    {
                        SelectedSchedule = s;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Searches SourceCollection, which still holds the Never, Always and Override schedules
        /// that the Main-only filter hides; returns the first of that type, or null before any
        /// load.
        /// </summary>
        private ScheduleModel GetSchedule(ScheduleType scheduleType)
        {
            if (Schedules == null)
            {
                return null;
            }
            return Schedules.SourceCollection.Cast<ScheduleModel>().FirstOrDefault(schedule => schedule.ScheduleType == scheduleType);
        }

        /// <summary>
        /// Unlike GetSchedule this walks the filtered view, so only Main schedules can be found; a
        /// null id or no match gives null. Example: the Id of the Never schedule returns null here.
        /// </summary>
        private ScheduleModel FindById(int? id)
        {
            if (id == null)
            {
                return null;
            }

            foreach (ScheduleModel m in Schedules)
            {
                if (m.Id == id)
                {
                    return m;
                }
            }

            return null;
        }

        private void SendChangedEvent()
        {
            // Every user-visible change goes through this check, so suppressEvents also silences
            // combo box selection changes made during a refresh.
            if (Changed != null && !suppressEvents)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        private void ComboBoxSchedules_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SendChangedEvent();
        }

        /// <summary>
        /// Hands the detail view model every Override schedule from the last fetch along with two
        /// fixed flags.
        /// </summary>
        private ScheduleDetailViewModelParameters CreateScheduleDetailViewModelParameters(ScheduleModel scheduleModel)
        {
            List<ScheduleModel> oSchedules = allDbSchedules.Where(s => s.ScheduleType == ScheduleType.Override).ToList();

            return new ScheduleDetailViewModelParameters(false, true, scheduleModel, oSchedules);
        }

        private void PopulateNewScheduleMenuItems()
        {
            // Clearing first keeps a repeated call from duplicating the entries.
            newScheduleMenuItems.Clear();

            newScheduleMenuItems.AddRange(SchedulesHelper.GetTimeSlotTypeItems(AddWeekScheduleCommand, AddDayScheduleCommand));
        }
    }

    /// <summary>
    /// Returns true only when values[0] is true and values[1] is a ListCollectionView with at least
    /// one item passing its filter; fewer than three values give false, though the third is not
    /// inspected. Example: (true, a view with 0 Main schedules, anything) gives false.
    /// </summary>
    internal class ScheduleComboBoxEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 3)
            {
                return false;
            }

            int count = 0;

            if (values[0] is bool && values[1] is ListCollectionView)
            {
                var isCustomRadioButtonChecked = (bool)values[0];

                count = (values[1] as ListCollectionView).Count;

                if (isCustomRadioButtonChecked && count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// One-way only: ConvertBack throws NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Convert yields true when the bound ScheduleModel has the ScheduleType given as
    /// ConverterParameter, and false for a null model or a parameter that is not a ScheduleType.
    /// ConvertBack returns that ScheduleType when the value is true and Binding.DoNothing when
    /// false, so unchecking leaves the source unchanged.
    /// </summary>
    internal class ScheduleTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ScheduleType convertTo;

            if (parameter is ScheduleType)
            {
                convertTo = (ScheduleType)parameter;
            }
            else
            {
                return false;
            }

            var schedule = value as ScheduleModel;
            if (schedule != null)
            {
                return schedule.ScheduleType == convertTo;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Asserter.Requires(value is bool);
            Asserter.Requires(parameter is ScheduleType);

            var isChecked = (bool)value;
            var scheduleType = (ScheduleType)parameter;

            if (isChecked)
            {
                return scheduleType;
            }

            return Binding.DoNothing;
        }
    }
}
