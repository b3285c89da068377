namespace Client.Configuration.Rules.Scheduling.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Telvonex.UI;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Controls;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Common.UI.UIHelpers;
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Configuration.Rules.RuleHandling.Data;
    using Client.Configuration.Rules.RuleHandling.Data.Schedules;
    using Client.Properties;
    using WindowsClientApi.Services.RuleHandling;

    /// <summary>
    /// Interaction logic for SchedulesDialog.xaml.
    /// </summary>
    public partial class SchedulesDialog
    {
        /// <summary>
        /// Identifies the <see cref="Schedules"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SchedulesProperty = DependencyProperty.Register("Schedules", typeof(ObservableCollection<ScheduleConfigurationDO>), typeof(SchedulesDialog), new PropertyMetadata(SchedulesChanged));

        /// <summary>
        /// Identifies the <see cref="ScheduleCollectionView"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScheduleCollectionViewProperty = DependencyProperty.Register("ScheduleCollectionView", typeof(CollectionView), typeof(SchedulesDialog));

        /// <summary>
        /// Identifies the <see cref="Settings"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(SchedulesDialog));

        /// <summary>
        /// Identifies the <see cref="ServerSelectionViewModel"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ServerSelectionViewModelProperty = DependencyProperty.Register(
            "ServerSelectionViewModel",
            typeof(IServerSelectionControlViewModel),
            typeof(SchedulesDialog),
            new PropertyMetadata(ServerSelectionViewModelChanged));

        /// <summary>
        /// A reference to <see cref="IScheduleConfigurations"/>.
        /// </summary>
        private readonly IScheduleConfigurations scheduleConfigurations;

        /// <summary>
        /// A reference to <see cref="IViewService"/>.
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        /// A reference to <see cref="GridViewSorter"/>.
        /// </summary>
        private GridViewSorter sorter;

        /// <summary>
        /// Initializes a new instance of the <see cref="SchedulesDialog"/> class.
        /// </summary>
        public SchedulesDialog()
        {
            // Settings are acquired through a factory, so the default columns below are used only
            // when that factory calls this delegate; the column keys "Name" and "InUse" must stay
            // the same for stored widths to match.
            this.Settings = DialogSettingsFactory.Acquire<SchedulesDialog>(
                () =>
                {
                    var settings = new DialogSettings<SchedulesDialog>();
                    settings.Columns.Register("Name", DefaultColumnWidths.ScheduleName, true);
                    settings.Columns.Register("InUse", 65d, true);
                    return settings;
                });

            this.scheduleConfigurations = ServiceLocator.Get<IScheduleConfigurations>();
            this.viewService = ServiceLocator.Get<IViewService>();

            // The services have to be resolved before InitializeComponent, because bindings and
            // command queries raised while the XAML loads may reach them.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the schedules.
        /// </summary>
        public ObservableCollection<ScheduleConfigurationDO> Schedules
        {
            get
            {
                return (ObservableCollection<ScheduleConfigurationDO>)this.GetValue(SchedulesProperty);
            }

            set
            {
                this.SetValue(SchedulesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the collection view.
        /// </summary>
        public CollectionView ScheduleCollectionView
        {
            get
            {
                return (CollectionView)this.GetValue(ScheduleCollectionViewProperty);
            }

            set
            {
                this.SetValue(ScheduleCollectionViewProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the dialog settings.
        /// </summary>
        public IDialogSettings Settings
        {
            get
            {
                return (IDialogSettings)this.GetValue(SettingsProperty);
            }

            set
            {
                this.SetValue(SettingsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the server selection view model.
        /// </summary>
        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get
            {
                return (IServerSelectionControlViewModel)this.GetValue(ServerSelectionViewModelProperty);
            }

            set
            {
                this.SetValue(ServerSelectionViewModelProperty, value);
            }
        }

        /// <summary>
        /// Handles changes of the <see cref="SchedulesDialog.ServerSelectionViewModelProperty"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void ServerSelectionViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (SchedulesDialog)sender;
            var viewModel = (IServerSelectionControlViewModel)e.NewValue;
            // Only the new view model is subscribed; a previous one is not unsubscribed here, and
            // a null new value would throw on this line.
            viewModel.ServerSelectionChanged += dialog.HandleServerSelectionChanged;
        }

        /// <summary>
        /// Handles the server selection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ServerSelectionChangedEventArgs"/> instance containing the event data.</param>
        private void HandleServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // The search text is cleared only after the reload has started, because the load is
            // not awaited here; the reload builds a new view whose filter holds no search text.
            this.UpdateSchedulesAsync().FailOnFaulted();
            this.searchControl.Text = string.Empty;
        }

        /// <summary>
        /// Sets the sorter.
        /// </summary>
        private void SetSorter()
        {
            this.sorter = new GridViewSorter();
            this.sorter.CollectionView = this.ScheduleCollectionView;
            this.sorter.RegisterSortCombination(this.NameColumn, "Name");
            this.sorter.RegisterSortCombination(this.IsInUseColumn, "IsInUse");

            // Rows with equal sort values are then ordered by name. For example, sorting by "In
            // use" groups used and unused schedules, and each group is alphabetical.
            this.sorter.SetSecondaryItem(this.NameColumn);

            // The initial order is by name once the view is built.
            this.sorter.PerformSort(this, this.NameColumn);
        }

        /// <summary>
        /// Handles the executed event for the add command.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event data.</param>
        private void ExecuteAddSchedule(object sender, ExecutedRoutedEventArgs e)
        {
            this.ExecuteAddScheduleAsync().FailOnFaulted();
        }

        /// <summary>
        /// Handles the executed event for the add command.
        /// </summary>
        /// <returns>An instance conatining information about the asynchronous operation.</returns>
        private async Task ExecuteAddScheduleAsync()
        {
            Log.Info("ControlEvent - Execute add schedule");

            var dialog = new ScheduleEditorDialog
            {
                ScheduleList = Schedules.ToList(),
                Owner = this,
                EditMode = false
            };

            if (dialog.ShowDialog() == true)
            {
                await this.scheduleConfigurations.AddAsync(this, this.ServerSelectionViewModel.SelectedServerId, dialog.Schedule);
            }

            // The list is reloaded even when the editor was cancelled, so a cancelled add still
            // costs one round trip to the server.
            await this.UpdateSchedulesAsync();
        }

        /// <summary>
        /// Handles the executed event for the edit command.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event data.</param>
        private void ExecuteEditSchedule(object sender, ExecutedRoutedEventArgs e)
        {
            this.ExecuteEditScheduleAsync().FailOnFaulted();
        }

        /// <summary>
        /// Handles the executed event for the edit command.
        /// </summary>
        /// <returns>An instance conatining information about the asynchronous operation.</returns>
        private async Task ExecuteEditScheduleAsync()
        {
            Log.Info("ControlEvent - Execute edit schedule");

            var dialog = new ScheduleEditorDialog
            {
                ScheduleList = Schedules.ToList(),
                Owner = this,
                EditMode = true
            };

            var schedule = this.ListViewSchedules.SelectedItem as ScheduleConfigurationDO;
            if (schedule != null)
            {
                // The editor works on a clone, so cancelling leaves the listed schedule unchanged;
                // the server's answer replaces the list only after a confirmed edit.
                dialog.Schedule = (ScheduleConfigurationDO)schedule.Clone();
                if (dialog.ShowDialog() == true)
                {
                    var scheduleDto = DtoDOConverter.ConvertToDto(dialog.Schedule);
                    IList<ScheduleConfigurationDO> scheduleConfigurationCollection =
                        await
                        this.scheduleConfigurations.UpdateAsync(
                            this,
                            this.ServerSelectionViewModel.SelectedServerId,
                            scheduleDto);

                    // A null reply from the server leaves the current list as it is.
                    if (scheduleConfigurationCollection != null)
                    {
                        this.Schedules = new ObservableCollection<ScheduleConfigurationDO>(scheduleConfigurationCollection);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the executed event for the remove command.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event data.</param>
        private void ExecuteRemoveSchedule(object sender, ExecutedRoutedEventArgs e)
        {
            this.ExecuteRemoveScheduleAsync().FailOnFaulted();
        }

        /// <summary>
        /// Handles the executed event for the remove command.
        /// </summary>
        /// <returns>An instance conatining information about the asynchronous operation.</returns>
        private async Task ExecuteRemoveScheduleAsync()
        {
            Log.Info("ControlEvent - Execute remove schedule");

            // Any answer other than No, including closing the box, counts as confirming the
            // removal.
            if (this.viewService.ShowMessageBox(this, Properties.Resources.SchedulesDialog_Delete_Confirm, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.No)
            {
                var schedules = this.ListViewSchedules.SelectedItems.Cast<ScheduleConfigurationDO>();

                bool isAnySelectedScheduleInUse = schedules.Any(schedule => schedule.IsInUse);

                // The second box offers only OK, so its result is never No and this early return
                // is not reached; the removal goes ahead whether or not a selected schedule is in
                // use.
                if (isAnySelectedScheduleInUse && (this.viewService.ShowMessageBox(this, Properties.Resources.SchedulesDialog_Delete_Schedule_In_Use_Error, this.Title, MessageBoxButton.OK, MessageBoxImage.Error) == MessageBoxResult.No))
                {
                    return;
                }

                // The selection is copied into a list here so that the removal request does not
                // depend on a lazy query over SelectedItems.
                var scheduleConfigurationDos = this.ListViewSchedules.SelectedItems.Cast<ScheduleConfigurationDO>().ToList();

                IList<ScheduleConfigurationDO> scheduleConfigurationCollection =
                    await
                    this.scheduleConfigurations.RemoveAsync(this, this.ServerSelectionViewModel.SelectedServerId, DtoDOConverter.ConvertToDto(scheduleConfigurationDos));

                if (scheduleConfigurationCollection != null)
                {
                    this.Schedules = new ObservableCollection<ScheduleConfigurationDO>(scheduleConfigurationCollection);
                }
            }
        }

        /// <summary>
        /// Handles the can execute event for the add command.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event data.</param>
        private void CanExecuteAdd(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Handles the can execute event for the remove command.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event data.</param>
        private void CanExecuteAtLeastOne(object sender, CanExecuteRoutedEventArgs e)
        {
            // The ListView can still be null while InitializeComponent is running and CanExecute
            // is queried early.
            e.CanExecute = this.ListViewSchedules != null && this.ListViewSchedules.SelectedItems.Count > 0;
            e.Handled = true;
        }

        /// <summary>
        /// Handles the can execute event for the edit command.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event data.</param>
        private void CanExecuteEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row; the edit method reads only SelectedItem.
            e.CanExecute = this.ListViewSchedules != null && this.ListViewSchedules.SelectedItems.Count == 1;
            e.Handled = true;
        }

        /// <summary>
        /// Called when [edit].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnEdit(object sender, MouseButtonEventArgs e)
        {
            // A double click goes straight to edit without the command's CanExecute check; with
            // more than one row selected, only SelectedItem is edited.
            this.ExecuteEditSchedule(null, null);
        }

        /// <summary>
        /// Handles the <see cref="SearchControl"/>'s TextChanged event.
        /// </summary>
        /// <param name="sender">the sender object.</param>
        /// <param name="e">The arguments associated with the event.</param>
        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // This filter replaces the one set in SchedulesChanged, so it has to repeat the
            // Daily-only check as well as matching the search text against the name.
            this.ScheduleCollectionView.Filter = o =>
            {
                var schedule = o as ScheduleConfigurationDO;
                if (schedule != null)
                {
                    if (schedule.ScheduleType == ScheduleTypeDto.Daily)
                    {
                        if (SearchControl.FreeTextSearch(searchControl.Text, schedule.Name))
                        {
                            return true;
                        }
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// Handles the column header clicked event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The routed event arguments.</param>
        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Column header clicked");
            // If the click did not come from a GridViewColumnHeader, a null header is passed on to
            // the sorter.
            this.sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        /// <summary>
        /// Handles the Loaded event of window
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The routed event arguments.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // Removes any height limit on the list once the window has loaded; the existing
            // comment ties this to auto scrolling.
            this.ListViewSchedules.MaxHeight = double.PositiveInfinity; // To fix auto scroll bug
        }

        /// <summary>
        /// Handles the Unloaded event of window
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The routed event arguments.</param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.ServerSelectionViewModel != null)
            {
                // Removes the handler added when the view model was set, so the view model does
                // not keep calling into a closed dialog.
                this.ServerSelectionViewModel.ServerSelectionChanged -= this.HandleServerSelectionChanged;
            }
        }

        /// <summary>
        /// Invoked when <see cref="SchedulesProperty">Schedules</see> is changed.
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
        /// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
        private static void SchedulesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (SchedulesDialog)d;
            var schedules = (ObservableCollection<ScheduleConfigurationDO>)e.NewValue;

            if (schedules != null)
            {
                // Every new Schedules collection gets a fresh view, so the Daily-only filter and
                // the sort set up here replace whatever the previous view had, including a filter
                // from the search text.
                dialog.ScheduleCollectionView = new ListCollectionView(schedules);
                dialog.ScheduleCollectionView.Filter = o =>
                {
                    var schedule = o as ScheduleConfigurationDO;
                    return schedule != null && schedule.ScheduleType == ScheduleTypeDto.Daily;
                };

                // The sorter holds the view it was given, so it must be rebuilt for each new view;
                // otherwise header clicks would sort a view the list no longer shows.
                dialog.SetSorter();
            }
            else
            {
                dialog.ScheduleCollectionView = null;
            }
        }

        /// <summary>
        /// Updates the schedules.
        /// </summary>
        /// <returns>An instance conatining information about the asynchronous operation.</returns>
        private async Task UpdateSchedulesAsync()
        {
            // The request always goes to the server that is selected right now, so a load started
            // for an earlier selection can finish later and replace the newer list.
            var schedules = await this.scheduleConfigurations.GetSchedulesAsync(this, this.ServerSelectionViewModel.SelectedServerId);
            // A null reply keeps the list that is already shown, rather than clearing it.
            if (schedules != null)
            {
                this.Schedules = new ObservableCollection<ScheduleConfigurationDO>(schedules);
            }
        }
    }
}
