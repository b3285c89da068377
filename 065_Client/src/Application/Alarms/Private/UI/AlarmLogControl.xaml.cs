/*
 * Code-behind for the alarm list view. It turns events from a shared hot-key service into the view
 * model's commands and moves selection and keyboard focus within ListViewAlarms. Hot-key and
 * server events are subscribed in the Loaded handler and removed in the Unloaded handler, and the
 * isLoaded flag keeps these two steps paired. The Sender column is shown only while more than one
 * server is known. It is set once on load and again whenever a server is added or removed.
 */
using System;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Common.UI.UIHelpers.ListViewOrder;
using Client.Common.UI.Controls.Buttons;

namespace Client.Application.Alarms.Private.UI
{
    /// <summary>
    /// Interaction logic for AlarmLogControl.xaml
    /// </summary>
    public partial class AlarmLogControl
    {
        /// <summary>
        /// Both services are resolved once from the service locator in the constructor, and the
        /// load and unload handlers attach to and detach from their events.
        /// </summary>
        private readonly IServerInformationService serverInformationService;
        private readonly IAlarmLogHotKeyService alarmLogHotKeyService;

        /// <summary>
        /// The field is static, so the settings are acquired once for the type and shared by every
        /// instance, with GetColumnSettings passed in as the builder of the column list.
        /// </summary>
        private static readonly IDialogSettings SettingsField = DialogSettingsFactory.Acquire<AlarmLogControl>(GetColumnSettings);

        /// <summary>
        /// WPF can raise Loaded more than once for the same control. Without this guard a second
        /// Loaded would subscribe every handler again, and one hot key would then act twice.
        /// </summary>
        private bool isLoaded;

        public AlarmLogControl()
        {
            InitializeComponent();
            serverInformationService = ServiceLocator.Get<IServerInformationService>();
            alarmLogHotKeyService = ServiceLocator.Get<IAlarmLogHotKeyService>();
        }

        public static IDialogSettings Settings => SettingsField;

        /// <summary>
        /// Registers the eight list columns by name, each with its default width from
        /// DefaultColumnWidths.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            DialogSettings settings = new DialogSettings();

            settings.Register("Timestamp", DefaultColumnWidths.DateAndTime, true);
            settings.Register("Title", DefaultColumnWidths.EventTitle, true);
            settings.Register("Description", DefaultColumnWidths.EventDescription, true);
            settings.Register("ComponentName", DefaultColumnWidths.ComponentName, true);
            settings.Register("Sender", DefaultColumnWidths.EventSender, true);
            settings.Register("AlarmProcedure", DefaultColumnWidths.AlarmLogProcedure, true);
            settings.Register("AlarmRecording", DefaultColumnWidths.AlarmLogRecording, true);
            settings.Register("Help", DefaultColumnWidths.AlarmLogHelpIcon, true);

            return settings;
        }

        /// <summary>
        /// Runs the command only when CanExecute allows it, so a hot key does nothing when the
        /// matching button would be disabled. The null parameter makes the view model act on the
        /// current selection.
        /// </summary>
        private void PlayRecording(object sender, EventArgs e)
        {
            var viewModel = DataContext as AlarmLogControlViewModel;
            if (viewModel != null && viewModel.PlayRecordingsCommand.CanExecute(null))
            {
                viewModel.PlayRecordingsCommand.Execute(null);
            }
        }

        private void AcknowledgeAlarm(object sender, EventArgs e)
        {
            var viewModel = DataContext as AlarmLogControlViewModel;
            if (viewModel != null && viewModel.AcknowledgeAlarmsCommand.CanExecute(null))
            {
                viewModel.AcknowledgeAlarmsCommand.Execute(null);
            }
        }

        private void RemoveAlarm(object sender, EventArgs e)
        {
            var viewModel = DataContext as AlarmLogControlViewModel;
            if (viewModel != null && viewModel.RemoveAlarmsCommand.CanExecute(null))
            {
                viewModel.RemoveAlarmsCommand.Execute(null);
            }
        }

        /// <summary>
        /// A press that finds a selected but unfocused row only moves focus to that row and keeps
        /// the selection. With no selection the first row is chosen. On the last row the index is
        /// clamped: with 5 rows and index 4 selected, next is 5, which becomes 4.
        /// </summary>
        private void SelectNextAlarm(object sender, EventArgs e)
        {
            if (ListViewAlarms.Items.Count == 0)
            {
                return;
            }

            if (ListViewAlarms.SelectedIndex >= 0 && !IsSelectedItemFocused())
            {
                SetFocusOnSelectedItem();
                return;
            }

            if (ListViewAlarms.SelectedIndex == -1)
            {
                ListViewAlarms.SelectedIndex = 0;
            }
            else
            {
                int nextindex = ListViewAlarms.SelectedIndex + 1;
                if (nextindex >= ListViewAlarms.Items.Count)
                {
                    nextindex = ListViewAlarms.Items.Count - 1;
                }

                ListViewAlarms.SelectedIndex = nextindex;
            }

            SetFocusOnSelectedItem();
        }

        /// <summary>
        /// Unlike next, this skips the focus check. With no selection the index -1 gives -2, which
        /// is clamped to 0, so the first row is chosen. On row 0 the selection stays on row 0.
        /// </summary>
        private void SelectPreviousAlarm(object sender, EventArgs e)
        {
            if (ListViewAlarms.Items.Count == 0)
            {
                return;
            }

            int nextindex = ListViewAlarms.SelectedIndex - 1;
            if (nextindex <= -1)
            {
                nextindex = 0;
            }

            ListViewAlarms.SelectedIndex = nextindex;
            SetFocusOnSelectedItem();
        }

        private void SetFocusOnSelectedItem()
        {
            // ContainerFromItem returns null when no container exists for the item, for example a
            // virtualized row that is scrolled out of view, so focusing is skipped in that case.
            var selectedItem = (System.Windows.Controls.ListViewItem)ListViewAlarms.ItemContainerGenerator.ContainerFromItem(ListViewAlarms.SelectedItem);

            selectedItem?.Focus();
        }

        private bool IsSelectedItemFocused()
        {
            var selectedItem = (System.Windows.Controls.ListViewItem)ListViewAlarms.ItemContainerGenerator.ContainerFromItem(ListViewAlarms.SelectedItem);

            // A missing container counts as not focused.
            return selectedItem?.IsFocused ?? false;
        }

        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            // The visibility is set before UpdateColumns so that the order behavior works from the
            // new column set.
            GridViewColumnBehaviors.SetIsVisible(SenderColumn, serverInformationService.HasMoreThanOneServer);
            listViewOrderBehavior.UpdateColumns();
        }

        /// <summary>
        /// The clicked button's CommandParameter is passed through, so the view model can act on
        /// that row instead of only on the selection.
        /// </summary>
        private void ShowAlarmProcedure(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (DataContext as AlarmLogControlViewModel)?.AlarmProcedureCommand.Execute((sender as GraphicButton)?.CommandParameter);
        }

        private void OnPlayRecordingButton(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (DataContext as AlarmLogControlViewModel)?.PlayRecordingsCommand.Execute((sender as GraphicButton)?.CommandParameter);
        }

        private void AlarmLogControlLoaded(object sender, RoutedEventArgs e)
        {
            if (isLoaded)
            {
                return;
            }

            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;

            alarmLogHotKeyService.RecordingPlayed += PlayRecording;
            alarmLogHotKeyService.AlarmAcknowledged += AcknowledgeAlarm;
            alarmLogHotKeyService.AlarmRemoved += RemoveAlarm;
            alarmLogHotKeyService.NextAlarmSelected += SelectNextAlarm;
            alarmLogHotKeyService.PreviousAlarmSelected += SelectPreviousAlarm;

            // Server events report only later changes, so the initial visibility is set here.
            GridViewColumnBehaviors.SetIsVisible(SenderColumn, serverInformationService.HasMoreThanOneServer);

            isLoaded = true;
        }

        private void AlarmLogControlUnloaded(object sender, RoutedEventArgs e)
        {
            if (!isLoaded)
            {
                return;
            }

            serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;

            alarmLogHotKeyService.RecordingPlayed -= PlayRecording;
            alarmLogHotKeyService.AlarmAcknowledged -= AcknowledgeAlarm;
            alarmLogHotKeyService.AlarmRemoved -= RemoveAlarm;
            alarmLogHotKeyService.NextAlarmSelected -= SelectNextAlarm;
            alarmLogHotKeyService.PreviousAlarmSelected -= SelectPreviousAlarm;

            isLoaded = false;
        }
    }
}
