/*
 * Hosts the event part of the workspace log: a list view whose rows come from a ListCollectionView
 * over either the live event log of the Logs service or the EventList property, selected by
 * SwitchViewMode. Each switch builds a new sorter and view and re-attaches Filter. Filter keeps
 * only entries that are not audit-type and that match the search text. Server add and remove
 * events show the Server column only while more than one server is known.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.UIHelpers.ListViewOrder;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace Client.Logs.WorkspaceLog.Private.UI
{
    public partial class EventListControl : IComponentConnector
    {
        public static readonly DependencyProperty EventCollectionProperty = DependencyProperty.Register(
            "EventCollection",
            typeof(CollectionView),
            typeof(EventListControl));

        public static readonly DependencyProperty EventListProperty = DependencyProperty.Register(
            "EventList",
            typeof(ObservableCollection<LogModel>),
            typeof(EventListControl));

        /// <summary>
        /// Created once for the type from GetColumnSettings and shared by every instance through
        /// Settings.
        /// </summary>
        private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<EventListControl>(GetColumnSettings);

        private readonly IServerInformationService serverInformationService;

        private GridViewSorter sorter;

        private LogComparer logComparer;

        public EventListControl()
        {
            InitializeComponent();

            serverInformationService = ServiceLocator.Get<IServerInformationService>();

            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;

            // Sets the starting visibility; the handler above only reacts to later changes.
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
        }

        public CollectionView EventCollection
        {
            get { return (CollectionView)GetValue(EventCollectionProperty); }
            set { SetValue(EventCollectionProperty, value); }
        }

        public ObservableCollection<LogModel> EventList
        {
            get { return (ObservableCollection<LogModel>)GetValue(EventListProperty); }
            set { SetValue(EventListProperty, value); }
        }

        public static IDialogSettings Settings
        {
            get
            {
                return settings;
            }
        }

        public ILogWorkspaceService Logs { get; set; }

        public static string NumberDisplayedString => Properties.Resources.EventLog_Displaying;

        /// <summary>
        /// Logs, or EventList, must already be set for the chosen mode, because the new view is
        /// built over it.
        /// </summary>
        internal void SwitchViewMode(bool isShowingLiveLogs)
        {
            if (sorter != null)
            {
                // Clears the previous sorter's header templates before it is replaced.
                sorter.ClearHeaderTemplates();
            }

            sorter = new GridViewSorter();

            if (isShowingLiveLogs)
            {
                // In live mode the search box is hidden and its text emptied, and the sorter gets
                // the view without any column registrations or initial sort.
                SearchControl.Visibility = Visibility.Hidden;
                SearchControl.Text = string.Empty;

                EventCollection = new ListCollectionView(Logs.EventLog);
                sorter.CollectionView = EventCollection;
            }
            else
            {
                SearchControl.Visibility = Visibility.Visible;
                EventCollection = new ListCollectionView(EventList);
                SetSorter();
            }

            // A fresh view carries no filter, so Filter is set again after every switch.
            EventCollection.Filter = Filter;
        }

        private static DialogSettings GetColumnSettings()
        {
            var result = new DialogSettings();

            // Four columns, each registered with its default width.
            result.Register("Time", DefaultColumnWidths.DateAndTime, true);
            result.Register("Category", DefaultColumnWidths.Category, true);
            result.Register("Description", DefaultColumnWidths.EventDescription, true);
            result.Register("Server", DefaultColumnWidths.ServerName, true);

            return result;
        }

        private void SetSorter()
        {
            // Maps each column to the LogModel property its header click sorts on.
            sorter.CollectionView = EventCollection;

            sorter.RegisterSortCombination(TimeColumn, "LocalTimestamp");
            sorter.RegisterSortCombination(CategoryColumn, "Category");
            sorter.RegisterSortCombination(DescriptionColumn, "Description");
            sorter.RegisterSortCombination(ServerColumn, "ServerName");

            // Created on the first switch into this mode and kept afterwards, since it is keyed on
            // the same column objects.
            if (logComparer == null)
            {
                logComparer = new LogComparer();
                logComparer.RegisterColumn(TimeColumn, "LocalTimestamp");
                logComparer.RegisterColumn(DescriptionColumn, "Description");
                logComparer.RegisterColumn(CategoryColumn, "Category");
                logComparer.RegisterColumn(ServerColumn, "ServerName");
            }

            // Newest first: descending primary direction, with Time set as the secondary item.
            sorter.PrimaryDirection = ListSortDirection.Descending;
            sorter.SetSecondaryItem(TimeColumn);

            sorter.PerformSort(ListViewEvents, TimeColumn, logComparer);
        }

        private bool Filter(object o)
        {
            var log = o as LogModel;

            // Rejects null, non-LogModel items and audit entries. Matches are searched in
            // Timestamp, Category and Description; the server name is not searched.
            if (log != null && !log.IsAuditLogType)
            {
                return SearchControl.FreeTextSearch(
                    SearchControl.Text,
                    log.Timestamp.ToString(CultureInfo.CurrentCulture),
                    log.Category,
                    log.Description);
            }

            return false;
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // Re-applies Filter to every item, then scrolls to the top of the list.
            EventCollection.Refresh();

            CommonGuiMethods.ScrollToTop(ListViewEvents);
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            // Only a null header is rejected here; headerClicked.Column is passed on unchecked.
            if (headerClicked == null)
            {
                return;
            }

            sorter.PerformSort(ListViewEvents, headerClicked.Column, logComparer);
        }

        private void CopySelectedAlarms(object sender, ExecutedRoutedEventArgs e)
        {
            var textToCopy = string.Empty;

            // Builds one line per selected item from its string form; with nothing selected the
            // clipboard receives an empty string.
            foreach (var row in ListViewEvents.SelectedItems)
            {
                textToCopy += row + Environment.NewLine;
            }

            Clipboard.SetText(textToCopy);
        }

        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
            // Lets the column order behavior update after the Server column is shown or hidden.
            listViewOrderBehavior.UpdateColumns();
        }
    }
}
