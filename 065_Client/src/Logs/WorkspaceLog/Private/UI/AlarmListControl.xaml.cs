/*
 * Shows alarms in a grid that can be sorted by column and searched by free text, switching between
 * a live log source and a separately supplied alarm list. SwitchViewMode has to run before
 * searching or clicking a header, because it creates the sorter and the AlarmCollection view that
 * the filter, search handler and header handler all use. Changing mode replaces both the view and
 * the sorter. The Sender column is shown only while more than one server is known, and its
 * visibility is checked again whenever a server is added or removed. Column settings come from one
 * static object shared by every instance.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Alarms;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.UIHelpers.ListViewOrder;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Logs.WorkspaceLog.Private.UI
{
    public partial class AlarmListControl
    {
        public static readonly DependencyProperty AlarmListProperty =
            DependencyProperty.Register("AlarmList", typeof(ObservableCollection<AlarmModel>), typeof(AlarmListControl));

        public static readonly DependencyProperty AlarmCollectionProperty =
            DependencyProperty.Register("AlarmCollection", typeof(CollectionView), typeof(AlarmListControl));

        /// <summary>
        /// Static, so GetColumnSettings runs once and every instance, plus anything reading
        /// Settings, shares the same settings object.
        /// </summary>
        private static IDialogSettings settings = DialogSettingsFactory.Acquire<AlarmListControl>(GetColumnSettings);
        private GridViewSorter sorter;
        private AlarmComparer alarmComparer;
        private IServerInformationService serverInformationService;

        public AlarmListControl()
        {
            InitializeComponent();
            // Sender column visibility is taken from the current server count here and kept
            // current by HandleNumberOfServersChanged afterwards.
            serverInformationService = ServiceLocator.Get<IServerInformationService>();
            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;
            GridViewColumnBehaviors.SetIsVisible(SenderColumn, serverInformationService.HasMoreThanOneServer);
        }

        public ObservableCollection<AlarmModel> AlarmList
        {
            get
            {
                return (ObservableCollection<AlarmModel>) GetValue(AlarmListProperty);
            }
            set
            {
                SetValue(AlarmListProperty, value);
            }
        }

        public CollectionView AlarmCollection
        {
            get
            {
                return (CollectionView) GetValue(AlarmCollectionProperty);
            }
            set
            {
                SetValue(AlarmCollectionProperty, value);
            }
        }

        public ILogWorkspaceService Logs { get; set; }

        public static string NumberDisplayedString
        {
            get
            {
                return Client.Properties.Resources.AlarmLog_Displayed;
            }
        }

        public static IDialogSettings Settings
        {
            get
            {
                return settings;
            }
        }

        /// <summary>
        /// The old sorter's header templates are cleared before it is replaced, so earlier sort
        /// indicators do not stay on the headers. In live mode the view wraps Logs.AlarmLog and
        /// only gets a sorter attached, with no initial sort. Otherwise it wraps AlarmList and
        /// SetSorter sorts it at once.
        /// </summary>
        internal void SwitchViewMode(bool isShowingLiveLogs)
        {
            if (sorter != null)
            {
                sorter.ClearHeaderTemplates();
            }
            sorter = new GridViewSorter();
            if (isShowingLiveLogs)
            {
                SearchControl.Visibility = Visibility.Collapsed;
                SearchControl.Text = string.Empty;
                // Logs must be assigned before a live-mode switch, as its AlarmLog is the source
                // of the new view.
                AlarmCollection = new ListCollectionView(Logs.AlarmLog);
                sorter.CollectionView = AlarmCollection;
            }
            else
            {
                SearchControl.Visibility = Visibility.Visible;
                AlarmCollection = new ListCollectionView(AlarmList);
                SetSorter();
            }
            // The filter is attached last so it applies to whichever view this call just created.
            AlarmCollection.Filter = Filter;
        }

        /// <summary>
        /// Registers the four columns by name with their default widths.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            DialogSettings columnSettings = new DialogSettings();
            columnSettings.Register("Time", DefaultColumnWidths.DateAndTime, true);
            columnSettings.Register("Title", DefaultColumnWidths.EventTitle, true);
            columnSettings.Register("Description", DefaultColumnWidths.EventDescription, true);
            columnSettings.Register("Sender", DefaultColumnWidths.ServerName, true);
            return columnSettings;
        }

        /// <summary>
        /// Time is both the secondary sort item and the first column sorted, in descending order,
        /// so the newest alarms appear first. The comparer is built on the first call and reused on
        /// later mode switches, since its column-to-property mapping never changes.
        /// </summary>
        private void SetSorter()
        {
            sorter.CollectionView = AlarmCollection;
            sorter.PrimaryDirection = ListSortDirection.Descending;
            sorter.SetSecondaryItem(TimeColumn);
            sorter.RegisterSortCombination(TimeColumn, "Time");
            sorter.RegisterSortCombination(MessageColumn, "Message");
            sorter.RegisterSortCombination(TitleColumn, "Title");
            sorter.RegisterSortCombination(SenderColumn, "Sender");
            if (alarmComparer == null)
            {
                alarmComparer = new AlarmComparer();
                alarmComparer.RegisterColumn(TimeColumn, "Time");
                alarmComparer.RegisterColumn(MessageColumn, "Message");
                alarmComparer.RegisterColumn(TitleColumn, "Title");
                alarmComparer.RegisterColumn(SenderColumn, "Sender");
            }
            sorter.PerformSort(ListViewAlarms, TimeColumn, alarmComparer);
        }

        /// <summary>
        /// Items that are not AlarmModel are hidden. The search covers the local timestamp as shown
        /// in the current culture, the description and the UI title, so text typed as it appears in
        /// a date matches. Message and Sender are not searched.
        /// </summary>
        private bool Filter(object o)
        {
            var alarm = o as AlarmModel;
            return alarm != null
                   && SearchControl.FreeTextSearch(SearchControl.Text,
                       new[] { alarm.LocalTimestamp.ToString(CultureInfo.CurrentCulture), alarm.Description, alarm.UITitle });
        }

        /// <summary>
        /// Refresh runs Filter again on every item. Scrolling to the top makes the first remaining
        /// match visible.
        /// </summary>
        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            AlarmCollection.Refresh();
            CommonGuiMethods.ScrollToTop(ListViewAlarms);
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            // Clicks that do not come from a column header are ignored.
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked == null)
            {
                return;
            }
            sorter.PerformSort(ListViewAlarms, headerClicked.Column, alarmComparer);
        }

        /// <summary>
        /// Each selected item is written in its string form on its own line, in selection order.
        /// With nothing selected, the clipboard receives an empty string.
        /// </summary>
        private void CopySelectedAlarms(object sender, ExecutedRoutedEventArgs e)
        {
            string selected = string.Empty;
            foreach (var alarm in ListViewAlarms.SelectedItems)
            {
                selected += alarm + Environment.NewLine;
            }
            Clipboard.SetText(selected);
        }

        /// <summary>
        /// After the Sender column visibility changes, listViewOrderBehavior is asked to update its
        /// columns.
        /// </summary>
        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            GridViewColumnBehaviors.SetIsVisible(SenderColumn, serverInformationService.HasMoreThanOneServer);
            listViewOrderBehavior.UpdateColumns();
        }
    }
}
