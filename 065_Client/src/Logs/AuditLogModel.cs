using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Logs.WorkspaceLog.Private;
using Client.Properties;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs
{
    /// <summary>
    /// Model for audit log
    /// </summary>
    public class AuditLogModel : Notifier, ILogModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuditLogModel"/> class.
        /// </summary>
        public AuditLogModel(ServerId serverId)
        {
            // Fixed at construction; ServerId has a private setter and is never reassigned.
            ServerId = serverId;
            // Starts empty so that UserName, ComputerName and WindowsUser can be read before data
            // is assigned.
            LogKeyValuePairs = new List<LogKeyValue>();
        }

        public ServerId ServerId { get; private set; }

        /// <summary>
        /// Gets the log group type.
        /// </summary>
        /// <value>
        /// The log group type.
        /// </value>
        public string LogGroupType => Resources.AuditLogModel_LogGroupType;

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
        /// Gets a value indicating whether the log is acknowledged.
        /// </summary>
        /// <value>
        /// Always <c>true</c>.
        /// </value>
        /// <remarks>Audit log not acknowledged!</remarks>
        public bool Acknowledged => true;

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
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description => LogTranslator.TranslateToString(this);

        /// <summary>
        /// Derived from the key value pairs, so it is not raised as a change on its own.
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
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category => LogTranslator.CategorizeAndTranslateToString(LogType);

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
        /// <returns>List of objects that are filtered.</returns>
        public object[] GetFilterableObjects()
        {
            // Same order as EventLogModel: timestamp, Description, Category, LogGroupType, then
            // the user and server fields.
            return new object[]
            {
                LocalTimestamp.ToString(CultureInfo.CurrentCulture),
                Description,
                Category,
                LogGroupType,
                WindowsUser,
                ComputerName,
                UserName,
                ServerName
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
            // Export column order: timestamp, Category, Description, UserName, ComputerName,
            // WindowsUser, ServerName.
            return string.Join(";", LocalTimestamp, Category, Description, UserName, ComputerName, WindowsUser,
                ServerName);
        }
    }
}
