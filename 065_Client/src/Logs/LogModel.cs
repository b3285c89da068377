using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;
using Client.Logs.WorkspaceLog;
using Client.Logs.WorkspaceLog.Private;
using Client.Recording.Recordings;
using WindowsClientApi.Common.LogHandling.Dtos;
using static Client.Logs.WorkspaceLog.Private.LogTranslator;

namespace Client.Logs
{
    /// <summary>
    /// Model for Log
    /// </summary>
    public class LogModel : Notifier, ILogModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogModel"/> class.
        /// </summary>
        /// <param name="serverId">The server id</param>
        public LogModel(ServerId serverId)
        {
            // LogKeyValuePairs is not initialized here, unlike the other log models, so it stays
            // null until it is set.
            ServerId = serverId;
        }

        public ServerId ServerId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the log is acknowledged.
        /// </summary>
        /// <value>
        /// Always <c>true</c>.
        /// </value>
        /// <remarks>Log no acknowledgement</remarks>
        public bool Acknowledged => true;

        /// <summary>
        /// Gets the log group type.
        /// </summary>
        /// <value>
        /// The log group type.
        /// </value>
        public string LogGroupType => string.Empty;

        /// <summary>
        /// Gets the Timestamp of the model.
        /// </summary>
        /// <value>
        /// The Timestamp.
        /// </value>
        public DateTime Timestamp
        {
            get => Get<DateTime>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets the local time stamp.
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
        /// Gets the event description text.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description => TranslateToString(this);

        public string UserName => LogTranslator.GetKeyValue(this, LogKey.UserName);

        public string ComputerName => LogTranslator.GetKeyValue(this, LogKey.MachineName);

        /// <summary>
        /// Gets the windows username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string WindowsUser => LogTranslator.GetKeyValue(this, LogKey.WindowsUserName);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is audit log.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is audit log; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuditLogType
        {
            get => Get<bool>(PropertyName());
            set => Set(value, PropertyName());
        }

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
        /// Gets the event category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category => CategorizeAndTranslateToString(LogType);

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
            // Category and LogGroupType are left out here, so filtering does not match on them for
            // this model, although ToString still includes Category.
            return new object[]
            {
                LocalTimestamp.ToString(CultureInfo.CurrentCulture),
                Description,
                WindowsUser,
                ComputerName,
                UserName,
                ServerName
            };
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Same column layout as the other log models, so exported lines line up.
            return string.Join(";", LocalTimestamp, Category, Description, UserName, ComputerName, WindowsUser,
                ServerName);
        }
    }
}
