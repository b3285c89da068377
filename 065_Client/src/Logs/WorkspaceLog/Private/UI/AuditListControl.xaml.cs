/*
 * Hosts the audit part of the workspace log: a list view whose rows come from a ListCollectionView
 * over either the live audit log of the Logs service or the AuditList property, depending on the
 * mode passed to SwitchViewMode. Each call to SwitchViewMode replaces the sorter and the
 * collection view and re-attaches Filter. Filter keeps only audit-type entries that match the
 * search text. Server add and remove events from the located server information service show the
 * Server column only while more than one server is known.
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
    public partial class AuditListControl : IComponentConnector
    {
        public static readonly DependencyProperty AuditCollectionProperty = DependencyProperty.Register(
            "AuditCollection",
            typeof(CollectionView),
            typeof(AuditListControl));

        public static readonly DependencyProperty AuditListProperty = DependencyProperty.Register(
            "AuditList",
            typeof(ObservableCollection<LogModel>),
            typeof(AuditListControl));

        /// <summary>
        /// Built once for the type from GetColumnSettings and shared by every instance through the
        /// static Settings property.
        /// </summary>
        private static IDialogSettings settings = DialogSettingsFactory.Acquire<AuditListControl>(GetColumnSettings);

        private readonly IServerInformationService serverInformationService;

        private GridViewSorter sorter;

        private LogComparer logComparer;

        public AuditListControl()
        {
            InitializeComponent();

            serverInformationService = ServiceLocator.Get<IServerInformationService>();

            // Both events go to the same handler, because either change can move the server count
            // across the more-than-one threshold.
            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;

            // Sets the starting state here, since the handler only runs on later changes.
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
        }

        public CollectionView AuditCollection
        {
            get { return (CollectionView)GetValue(AuditCollectionProperty); }
            set { SetValue(AuditCollectionProperty, value); }
        }

        public ObservableCollection<LogModel> AuditList
        {
            get { return (ObservableCollection<LogModel>)GetValue(AuditListProperty); }
            set { SetValue(AuditListProperty, value); }
        }

        public ILogWorkspaceService Logs { get; set; }

        public static string NumberDisplayedString => Properties.Resources.AuditLog_Displayed;

        public static IDialogSettings Settings
        {
            get
            {
                return settings;
            }
        }

        /// <summary>
        /// Must run after Logs is set in live mode, or after AuditList is set otherwise, because
        /// the new view wraps that collection.
        /// </summary>
        internal void SwitchViewMode(bool isShowingLiveLogs)
        {
            if (sorter != null)
            {
                // Clears the header templates the old sorter applied before a fresh sorter takes
                // over.
                sorter.ClearHeaderTemplates();
            }

            sorter = new GridViewSorter();

            if (isShowingLiveLogs)
            {
                // Live mode hides the search box and empties its text, so Filter then narrows rows
                // only by the audit-type check.
                SearchControl.Visibility = Visibility.Hidden;
                SearchControl.Text = string.Empty;

                AuditCollection = new ListCollectionView(Logs.AuditLog);
                // Only the view is handed to the sorter here: no sort combinations are registered
                // and no initial sort is run.
                sorter.CollectionView = AuditCollection;
            }
            else
            {
                SearchControl.Visibility = Visibility.Visible;
                AuditCollection = new ListCollectionView(AuditList);
                SetSorter();
            }

            // Each new view starts without a filter, so Filter is attached again on every switch.
            AuditCollection.Filter = Filter;
        }

        /// <summary>
        /// Registers the six column names in the same order as the columns, each with a default
        /// width from DefaultColumnWidths.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var result = new DialogSettings();

            result.Register("Time", DefaultColumnWidths.DateAndTime, true);
            result.Register("Description", DefaultColumnWidths.EventDescription, true);
            result.Register("User", DefaultColumnWidths.DomainAndUserNames, true);
            result.Register("Computer", DefaultColumnWidths.ComputerName, true);
            result.Register("Windows", DefaultColumnWidths.DomainAndUserNames, true);
            result.Register("Server", DefaultColumnWidths.ServerName, true);

            return result;
        }

        private void SetSorter()
        {
            // Each column is paired with the LogModel property that its header click sorts on.
            sorter.CollectionView = AuditCollection;

            sorter.RegisterSortCombination(TimeColumn, "LocalTimestamp");
            sorter.RegisterSortCombination(DescriptionColumn, "Description");
            sorter.RegisterSortCombination(UserColumn, "UserName");
            sorter.RegisterSortCombination(ComputerColumn, "ComputerName");
            sorter.RegisterSortCombination(WindowsColumn, "WindowsUser");
            sorter.RegisterSortCombination(ServerColumn, "ServerName");

            // Rows open newest first: a descending primary sort on Time, with Time also set as the
            // secondary item.
            sorter.PrimaryDirection = ListSortDirection.Descending;
            sorter.SetSecondaryItem(TimeColumn);

            // The comparer is built only on the first switch into this mode and then reused, since
            // it is keyed on the same column objects.
            if (logComparer == null)
            {
                logComparer = new LogComparer();
                logComparer.RegisterColumn(TimeColumn, "LocalTimestamp");
                logComparer.RegisterColumn(DescriptionColumn, "Description");
                logComparer.RegisterColumn(UserColumn, "UserName");
                logComparer.RegisterColumn(ComputerColumn, "ComputerName");
                logComparer.RegisterColumn(WindowsColumn, "WindowsUser");
                logComparer.RegisterColumn(ServerColumn, "ServerName");
            }

            sorter.PerformSort(ListViewAudits, TimeColumn, logComparer);
        }

        private bool Filter(object o)
        {
            var log = o as LogModel;

            // Returns false for null, for non-LogModel items and for event-type entries. The
            // server name is not among the searched fields, so a search never matches on it.
            if (log != null && log.IsAuditLogType)
            {
                return SearchControl.FreeTextSearch(
                    SearchControl.Text,
                    log.LocalTimestamp.ToString(CultureInfo.CurrentCulture),
                    log.Description,
                    log.UserName,
                    log.ComputerName,
                    log.WindowsUser);
            }

            return false;
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // Re-runs Filter over every item, then scrolls back to the first row.
            AuditCollection.Refresh();

            CommonGuiMethods.ScrollToTop(ListViewAudits);
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            // Ignores clicks that carry no column, such as a header that isn't tied to any column.
            if (headerClicked == null || headerClicked.Column == null)
            {
                return;
            }

            sorter.PerformSort(ListViewAudits, headerClicked.Column, logComparer);
        }

        private void CopySelectedAlarms(object sender, ExecutedRoutedEventArgs e)
        {
            var textToCopy = string.Empty;

            // Joins each selected item's string form, one per line. An empty selection puts an
            // empty string on the clipboard.
            foreach (var row in ListViewAudits.SelectedItems)
            {
                textToCopy += row + Environment.NewLine;
            }

            Clipboard.SetText(textToCopy);
        }

        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
            // Asks the column order behavior to update its columns after the Server column's
            // visibility changes.
            listViewOrderBehavior.UpdateColumns();
        }
    }
}
