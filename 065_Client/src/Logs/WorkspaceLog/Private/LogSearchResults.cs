/*
 * Holds the results of one log search as three observable lists (alarms, audit logs and event
 * logs), exposed as WPF dependency properties so views can bind to them. The constructor fills
 * each property with an empty collection. AddToResults then appends each partial batch as it
 * arrives, sending every log row to one of two lists by its audit flag. Clear empties the three
 * lists without replacing them, so bindings keep pointing at the same collection instances.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Telvonex.Core.Logging;
using Client.Application.Alarms;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogSearchResults : DependencyObject
    {
        /// <summary>
        /// Each list starts empty rather than null, because AddToResults and Clear use them without
        /// null checks.
        /// </summary>
        public LogSearchResults()
        {
            AlarmLog = new ObservableCollection<AlarmModel>();
            AuditLog = new ObservableCollection<LogModel>();
            EventLog = new ObservableCollection<LogModel>();
        }

        public static readonly DependencyProperty AlarmLogProperty =
            DependencyProperty.Register("AlarmLog", typeof(ObservableCollection<AlarmModel>), typeof(LogSearchResults));
        public ObservableCollection<AlarmModel> AlarmLog
        {
            get { return (ObservableCollection<AlarmModel>)GetValue(AlarmLogProperty); }
            set { SetValue(AlarmLogProperty, value); }
        }

        public static readonly DependencyProperty AuditLogProperty =
            DependencyProperty.Register("AuditLog", typeof(ObservableCollection<LogModel>), typeof(LogSearchResults));
        public ObservableCollection<LogModel> AuditLog
        {
            get { return (ObservableCollection<LogModel>)GetValue(AuditLogProperty); }
            set { SetValue(AuditLogProperty, value); }
        }

        public static readonly DependencyProperty EventLogProperty =
            DependencyProperty.Register("EventLog", typeof(ObservableCollection<LogModel>), typeof(LogSearchResults));
        public ObservableCollection<LogModel> EventLog
        {
            get { return (ObservableCollection<LogModel>)GetValue(EventLogProperty); }
            set { SetValue(EventLogProperty, value); }
        }

        /// <summary>
        /// Appends one partial batch in arrival order and never removes or merges rows, so posting
        /// the same batch twice shows its rows twice. Both arguments must be non-null, since their
        /// counts are logged first.
        /// </summary>
        public void AddToResults(IReadOnlyList<LogModel> logRows, IReadOnlyList<AlarmModel> alarms)
        {
            Log.Info("Partial search result logs: " + logRows.Count);
            Log.Info("Partial search result alarms: " + alarms.Count);
            foreach (LogModel logModel in logRows)
            {
                // Rows flagged as audit go to AuditLog, and every other row, whatever its type,
                // goes to EventLog.
                if (logModel.IsAuditLogType)
                {
                    AuditLog.Add(logModel);
                }
                else
                {
                    EventLog.Add(logModel);
                }
            }

            foreach (var alarmModel in alarms)
            {
                AlarmLog.Add(alarmModel);
            }
        }

        public void Clear()
        {
            AlarmLog.Clear();
            AuditLog.Clear();
            EventLog.Clear();
        }
    }
}
