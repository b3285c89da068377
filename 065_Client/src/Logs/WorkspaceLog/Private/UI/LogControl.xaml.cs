/*
 * Hosts the log workspace's alarm, event and audit lists and its search control, and switches all
 * three lists between live and search mode as the log workspace service reports. The constructor
 * wires each list to the service and its view model. It binds the lists' search collections to a
 * LogSearchResults held in a private dependency property, and it subscribes to the service's mode,
 * reset and result events. Each of those handlers routes its work through the dispatcher service
 * before it touches the lists or LogSearchResults.
 */
namespace Client.Logs.WorkspaceLog.Private.UI {
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Telvonex.UI.UIDispatcher;

    using Telvonex.Core.Logging;

    using ServiceLocator = Telvonex.ClientCommunication.Prism.ServiceLocator;

    /// <summary>
    ///     Interaction logic for LogControl.xaml
    /// </summary>
    public partial class LogControl : UserControl, ILogControl, Client.Application.Workspace.IWorkspaceControl
    {

        private static readonly DependencyProperty LogSearchResultsProperty = DependencyProperty.Register(
            "LogSearchResults",
            typeof(LogSearchResults),
            typeof(LogControl));

        private readonly IDispatcherService dispatcherService;
        private readonly ILogWorkspaceService logWorkspaceService;

        public LogControl(ILogWorkspaceService logWorkspaceService, IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
            this.logWorkspaceService = logWorkspaceService;

            this.InitializeComponent();

            logWorkspaceService.LiveLogsModeChanged += (sender, e) =>
            {
                this.SwitchViewMode(e.IsInLiveLogsMode);
            };

            logWorkspaceService.SearchResultReset += (sender, e) =>
            {
                this.HandleSearchResultReset();
            };

            logWorkspaceService.SearchResults += (sender, e) =>
            {
                this.HandleSearchResult(e);
            };

            this.AuditControl.Logs = logWorkspaceService;
            this.EventControl.Logs = logWorkspaceService;
            this.AlarmControl.Logs = logWorkspaceService;

            // Each list is the view of its list view model, which exports the rows the list shows
            // (the alarm list's also acknowledges its selected alarms).
            this.AuditControl.DataContext = ServiceLocator.Get<AuditListControlViewModel>();
            this.EventControl.DataContext = ServiceLocator.Get<EventListControlViewModel>();
            this.AlarmControl.DataContext = ServiceLocator.Get<AlarmListControlViewModel>();

            // The lists start in live mode. The call at the end of the constructor then applies
            // the mode the service actually holds.
            this.AuditControl.SwitchViewMode(true);
            this.EventControl.SwitchViewMode(true);
            this.AlarmControl.SwitchViewMode(true);

            LogSearchResults = new LogSearchResults();
            // The lists show these collections in search mode.
            this.AlarmControl.AlarmList = LogSearchResults.AlarmLog;
            this.EventControl.EventList = LogSearchResults.EventLog;
            this.AuditControl.AuditList = LogSearchResults.AuditLog;
            // Its view model switches the service to live mode when it is made, and searches.
            this.LogSearchControl.DataContext = ServiceLocator.Get<LogSearchControlViewModel>();
            // Runs last, after the search control's view model has been created, so the lists pick
            // up the service's mode as it stands then.
            this.SwitchViewMode(logWorkspaceService.IsInLiveLogsMode);
        }

        private LogSearchResults LogSearchResults
        {
            get
            {
                return (LogSearchResults)this.GetValue(LogSearchResultsProperty);
            }
            set
            {
                this.SetValue(LogSearchResultsProperty, value);
            }
        }

        #region EventHandlers

        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            Log.Info("Loaded");
        }

        private void ControlUnloaded(object sender, RoutedEventArgs e)
        {
            Log.Info("Unloaded");
        }

        private void TabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Moves logical focus to the newly selected tab; a selected item that is not a TabItem
            // is passed as null.
            System.Windows.Input.FocusManager.SetFocusedElement(this, TabControl.SelectedItem as TabItem);
        }

        #endregion

        /// <summary>
        /// Each result event must carry exactly one entry, because Single throws on zero or
        /// several. That entry's logs and alarms are appended on the UI thread, queued without
        /// blocking the caller.
        /// </summary>
        private void HandleSearchResult(SearchResultsEventArgs<LogAndAlarmResult> e)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                LogSearchResults.AddToResults(e.Results.Single().Logs, e.Results.Single().Alarms);
            });
        }

        private void HandleSearchResultReset()
        {
            // Dispatched synchronously, so the clear and refill finish before the handler returns.
            // The results are rebuilt from the service's saved search list: two saved entries give
            // a clear followed by two AddToResults calls.
            dispatcherService.DispatchOnUIThread(() =>
            {
                LogSearchResults.Clear();
                foreach (var savedLog in logWorkspaceService.GetSearchLogList())
                {
                    LogSearchResults.AddToResults(savedLog.Logs, savedLog.Alarms);
                }
            });
        }

        private void SwitchViewMode(bool isInLiveLogsMode)
        {
            // All three lists switch together in one queued UI-thread action, so they never show
            // different modes after it runs.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                AlarmControl.SwitchViewMode(isInLiveLogsMode);
                AuditControl.SwitchViewMode(isInLiveLogsMode);
                EventControl.SwitchViewMode(isInLiveLogsMode);
            });
        }

        #region Implementation of IWorkspaceControl

        /// <summary>
        /// Explicit interface member that forwards to the control's own DataContext, so a workspace
        /// host can set the view model through the interface.
        /// </summary>
        object Client.Application.Workspace.IWorkspaceControl.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        #endregion
    }
}
