using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms;
using Client.Common;
using Client.Logs.WorkspaceLog.Private;
using Client.Recording.Recordings;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using Client.Properties;
using Client.Application.Alarms.Private.Data;

namespace Client.Logs
{
    /// <summary>
    /// Model for alarm log
    /// </summary>
    public class AlarmLogModel : DatabaseModel, ILogModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmLogModel"/> class.
        /// Required by storage layer.
        /// </summary>
        /// <param name="id">Local database id</param>
        /// <param name="version">Local database version</param>
        /// <param name="serverId">Server Id</param>
        public AlarmLogModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            // Lists start empty so that filtering, translation and UpdateObject can read them
            // before any data is loaded.
            AlarmKeyValues = new List<AlarmKeyValue>();
            LogKeyValuePairs = new List<LogKeyValue>();
            this.CameraIds = new List<Common.CameraId>();
        }

        /// <summary>
        /// Gets the log group type.
        /// </summary>
        /// <value>
        /// The log group type.
        /// </value>
        public string LogGroupType => Resources.AlarmLogModel_LogGroupType;
        
        /// <summary>
        /// Gets the time stamp of the model.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public DateTime Timestamp
        {
            get => Get<DateTime>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets the local time stamp of the model.
        /// </summary>
        /// <value>
        /// The local time stamp.
        /// </value>
        public DateTime LocalTimestamp => this.Timestamp.ToLocalTime();

        /// <summary>
        /// Gets or sets the log type.
        /// </summary>
        /// <value>
        /// The log type.
        /// </value>
        public LogType LogType
        {
            get => Get<LogType>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description => ClientAlarmTranslator.TranslateToDescriptionString(this);

        /// <summary>
        /// Read from the key value pairs through LogTranslator, so it changes only when
        /// LogKeyValuePairs is replaced.
        /// </summary>
        public string UserName => LogTranslator.GetKeyValue(this, LogKey.UserName);

        public string ComputerName => LogTranslator.GetKeyValue(this, LogKey.MachineName);

        /// <summary>
        /// Gets or sets the windows username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string WindowsUser => LogTranslator.GetKeyValue(this, LogKey.WindowsUserName);

        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>
        /// The name of the server.
        /// </value>
        public string ServerName
        {
            get => Get<string>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the original title, which might not exist.
        /// </summary>
        public string OriginalTitle
        {
            get => Get<string>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the original description, which might not exist.
        /// </summary>
        public string OriginalDescription
        {
            get => Get<string>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets a value indicating whether the alarm is acknowledged.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is acknowledged; otherwise, <c>false</c>.
        /// </value>
        public bool Acknowledged
        {
            get => Get<bool>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the recordings.
        /// </summary>
        /// <value>
        /// The recordings.
        /// </value>
        public RecordingsList Recordings
        {
            get => Get<RecordingsList>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the camera list.
        /// </summary>
        /// <value>
        /// The camera list.
        /// </value>
        public IList<Common.CameraId> CameraIds
        {
            get => Get<IList<Common.CameraId>>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the alarm type.
        /// </summary>
        public AlarmType AlarmType
        {
            get => Get<AlarmType>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the alarm's key value pairs.
        /// </summary>
        public IList<AlarmKeyValue> AlarmKeyValues
        {
            get => Get<IList<AlarmKeyValue>>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the AlarmProcedure
        /// </summary>
        public AlarmProcedure AlarmProcedure
        {
            get => Get<AlarmProcedure>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category => ClientAlarmTranslator.TranslateToTitleString(this);

        /// <summary>
        /// Gets the key value pairs.
        /// </summary>
        public IEnumerable<LogKeyValue> LogKeyValuePairs
        {
            get => Get<IEnumerable<LogKeyValue>>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets the filterable objects.
        /// </summary>
        /// <returns>
        /// List of objects that are filtered.
        /// </returns>
        public object[] GetFilterableObjects()
        {
            // The order of entries here differs from ToString: Category comes before LogGroupType
            // and Description, and the timestamp is formatted with the current culture.
            return new object[]
            {
                this.LocalTimestamp.ToString(CultureInfo.CurrentCulture),
                this.Category,
                this.LogGroupType,
                this.Description,
                this.WindowsUser,
                this.ComputerName,
                this.UserName,
                this.ServerName
            };
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Semicolon-separated export line; the LocalTimestamp is formatted by string.Join with
            // the current culture, and fields are not escaped, so a semicolon inside a value
            // shifts the columns.
            return string.Join(";", this.LocalTimestamp, this.Category, this.Description, this.UserName, this.ComputerName, this.WindowsUser, this.ServerName);
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            // Any model that is not an AlarmLogModel, including null, is rejected with
            // ArgumentNullException.
            var alarmLog = model as AlarmLogModel;
            if (alarmLog == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Fields are copied only when the base update accepts the model; otherwise nothing
            // changes and false is returned.
            if (base.UpdateObject(alarmLog, parameter))
            {
                Acknowledged = alarmLog.Acknowledged;
                // Key values and the procedure are cloned so this instance does not share mutable
                // objects with the source model.
                AlarmKeyValues = alarmLog.AlarmKeyValues.Select(keyValue => keyValue.Clone() as AlarmKeyValue).ToList();
                AlarmProcedure = alarmLog.AlarmProcedure?.Clone() as AlarmProcedure;
                AlarmType = alarmLog.AlarmType;
                Timestamp = alarmLog.Timestamp;
                OriginalDescription = alarmLog.OriginalDescription;
                ServerName = alarmLog.ServerName;
                // Unlike AlarmProcedure, Recordings is dereferenced without a null check.
                Recordings = alarmLog.Recordings.Clone() as RecordingsList;
                OriginalTitle = alarmLog.OriginalTitle;
                // One notification for all properties covers the derived values such as
                // Description and Category, which have no setters of their own.
                NotifyAllPropertiesChanged();
                return true;
            }

            return false;
        }
    }
}
