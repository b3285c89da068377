/*
 * A bindable workspace log entry belonging to one server. Timestamp, type, audit flag, server name
 * and key/value pairs are set from outside. Description, user, computer, Windows user and category
 * are not stored: each read computes them again through LogTranslator, based on the type and
 * pairs. The filter and text helpers below build their output from these computed values.
 */
namespace Client.Logs.WorkspaceLog
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using Client.Logs.WorkspaceLog.Private;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common.LogHandling.Dtos;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Is what it is.")]
    public class LogModel : Notifier, ILogModel
    {
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Is present to help MVVM binding.")]
        public LogModel(ServerId serverId)
        {
            this.ServerId = serverId;
        }

        public ServerId ServerId { get; }

        // Logs are not acknowledged and have no group (as Client.Logs.LogModel).
        public bool Acknowledged => true;

        public string LogGroupType => string.Empty;

        /// <summary>
        /// Backed by the Notifier base's Get/Set storage, not by a field, as are the other settable
        /// properties.
        /// </summary>
        public DateTime Timestamp { get => this.Get<DateTime>(); set => this.Set(value); }

        /// <summary>
        /// ToLocalTime treats a DateTime of Kind Unspecified as UTC, so Timestamp is expected to
        /// hold UTC (or Unspecified-as-UTC) values.
        /// </summary>
        public DateTime LocalTimestamp => this.Timestamp.ToLocalTime();

        public LogType LogType { get => this.Get<LogType>(); set => this.Set(value); }

        /// <summary>
        /// Each read calls the translator again, so changing LogType or LogKeyValuePairs changes
        /// what this returns on the next read.
        /// </summary>
        public string Description => LogTranslator.TranslateToString(this);

        public string UserName => LogTranslator.GetKeyValue(this, LogKey.User);

        public string ComputerName => LogTranslator.GetKeyValue(this, LogKey.Computer);

        public string WindowsUser => LogTranslator.GetKeyValue(this, LogKey.WindowsUser);

        public bool IsAuditLogType { get => this.Get<bool>(); set => this.Set(value); }

        public string ServerName { get => this.Get<string>(); set => this.Set(value); }

        public string Category => LogTranslator.CategorizeAndTranslateToString(this.LogType);

        public IEnumerable<LogKeyValue> LogKeyValuePairs { get => this.Get<IEnumerable<LogKeyValue>>(); set => this.Set(value); }

        /// <summary>
        /// The values a text filter searches, in this order. The timestamp is formatted with the
        /// current culture, so what a filter can match depends on the user's regional settings.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { this.LocalTimestamp.ToString(CultureInfo.CurrentCulture), this.Description, this.WindowsUser, this.ComputerName, this.UserName, this.ServerName };
        }

        public override string ToString()
        {
            // Semicolon-separated line in this fixed order. string.Join formats LocalTimestamp
            // with its default ToString and writes null values as empty fields.
            return string.Join(";", this.LocalTimestamp, this.Category, this.Description, this.UserName, this.ComputerName, this.WindowsUser, this.ServerName);
        }
    }
}
