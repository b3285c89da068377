using System;
using System.Collections.Generic;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Common.AuditLogging
{
    /// <summary>
    /// Detailed description of the log events to be reported with <see cref="IAuditLoggingManager.AddLogRange"/>
    /// </summary>
    /// <remarks>
    /// Point of this class is to avoid confusion when using the extremely flexible <see cref="IAuditLoggingManager.AddLogRange"/>
    /// </remarks>
    public class AddLogObject
    {
        /// <summary>
        /// Gets or sets the time stamp for the event.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Gets or sets the logged object id.<para/>
        /// Corresponds to a device id when logging events that are typically seen in e.g. an alarms list, visible from the Device tab.
        /// </summary>
        public int? LoggedObjectId { get; set; }

        /// <summary>
        /// Gets or sets the log type, e.g. <see cref="LogType.ExportVideoCamera"/> (the arguments are then log key / value pairs).
        /// </summary>
        public LogType LogType { get; set; }

        /// <summary>
        /// Gets or sets the detailed log type. For instance <see cref="DetailedLogType.PasswordChanged"/>
        /// </summary>
        /// <remarks>
        /// Some will be deprecated due to being legacy, here is a basic overview of the logs to be visible in the audit logging correctly as of 2020-06-09:<para/>
        /// Level Trigger Log Audit Log e.g.
        /// ------------------------------
        /// Config Y         Y   - System Roles and access rights are changed.<para/>
        /// Config Y         Y   - System Settings changes.<para/>
        /// Config Y         Y   - System Audit Log Reports are generated.<para/>
        /// Config N         Y   - User is logged on.<para/>
        /// Config N         Y   - User is logged out.<para/>
        /// Config N         Y   - Authorization failure.<para/>
        /// Config N         Y   - Security failure due to different versions.<para/>
        /// Config N         Y   - System audit log database is truncated.<para/>
        /// Device N         Y   - Device configuration changes.<para/>
        /// User   Y         Y   - Device's output control commands.<para/>
        /// User   N         Y   - System: Event sent to remote system.
        /// </remarks>
        public DetailedLogType DetailedLogType { get; set; }

        /// <summary>
        /// Gets or sets the log category type for the log event.
        /// </summary>
        public LogCategoryType LogCategoryType { get; set; }

        /// <summary>
        /// Gets or sets the event arguments.
        /// </summary>
        /// <remarks>Required arguments are described in the enum, <see cref="DetailedLogType"/></remarks>
        public IReadOnlyList<object> Args { get; set; }
    }
}
