/*
 * Represents one log entry: timestamp, log type, audit flag and key-value pairs are stored as
 * dependency properties. The description, category, user, computer and Windows user texts are
 * derived on each read, through LogTranslator, from this entry. ToString joins the local time and
 * the derived texts with semicolons.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogDO : DependencyObject
    {
        public LogDO() {  }

        #region Properties

        public DateTime Timestamp
        {
            get { return (DateTime)GetValue(TimestampProperty); }
            set { SetValue(TimestampProperty, value); }
        }

        /// <summary>
        /// Converted on every read. DateTime.ToLocalTime treats a Utc or Unspecified Kind as UTC
        /// and returns a Local value unchanged.
        /// </summary>
        public DateTime LocalTimestamp 
        { 
            get
            { 
                return Timestamp.ToLocalTime();
            } 
        }

        public static readonly DependencyProperty TimestampProperty =
            DependencyProperty.Register("Timestamp",
                typeof(DateTime), typeof(LogDO));

        public LogType LogType
        {
            get { return (LogType)GetValue(LogTypeProperty); }
            set { SetValue(LogTypeProperty, value); }
        }

        public static readonly DependencyProperty LogTypeProperty =
            DependencyProperty.Register("LogType",
                typeof(LogType), typeof(LogDO));

        /// <summary>
        /// Not stored: each read asks LogTranslator again, so the result follows the current
        /// LogType and LogKeyValuePairs.
        /// </summary>
        public string Description
        {
            get
            {
                return LogTranslator.TranslateToString(this);
            }
        }

        public string UserName
        {
            get
            {
                return LogTranslator.GetKeyValue(this, LogKey.UserName);
            }
        }

        public string ComputerName
        {
            get
            {
                return LogTranslator.GetKeyValue(this, LogKey.ComputerName);
            }
        }

        public string WindowsUser
        {
            get
            {
                return LogTranslator.GetKeyValue(this, LogKey.WindowsUser);
            }
        }
        
        public bool IsAuditLogType
        {
            get { return (bool)GetValue(IsAuditLogTypeProperty); }
            set { SetValue(IsAuditLogTypeProperty, value); }
        }

        public static readonly DependencyProperty IsAuditLogTypeProperty =
            DependencyProperty.Register("IsAuditLogType",
                typeof(bool), typeof(LogDO));

        public string Category
        {
            get { return LogTranslator.CategorizeAndTranslateToString(this); }
        }
        
        public ObservableCollection<LogKeyValueDO> LogKeyValuePairs 
        {
            get { return (ObservableCollection<LogKeyValueDO>)GetValue(LogKeyValuePairsProperty); }
            set { SetValue(LogKeyValuePairsProperty, value); }
        }

        public static readonly DependencyProperty LogKeyValuePairsProperty =
            DependencyProperty.Register("LogKeyValuePairs",
                typeof(ObservableCollection<LogKeyValueDO>), typeof(LogDO));

        #endregion

        public override string ToString()
        {
            // Fields appear in a fixed order: local time, category, description, user name,
            // computer name, Windows user. Each is formatted with its own ToString, so the
            // timestamp format follows the current culture.
            return string.Join(";", 
                LocalTimestamp, Category, Description, UserName, ComputerName, WindowsUser);
        }
    }
}
