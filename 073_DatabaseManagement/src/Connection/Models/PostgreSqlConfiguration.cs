using DatabaseManagement.Configuration;

namespace DatabaseManagement.Connection.Models;

/// <summary>
///     Represents the PostgreSQL configuration.
/// </summary>
public class PostgreSqlConfiguration : IPostgreSqlConfiguration
{
    /// <summary>
    /// These two constants match the start and end of the default LogFilename pattern,
    /// "postgresql-" and ".log"; if one changes, the other must change with it.
    /// </summary>
    public const string LogFilePrefix = "postgresql-";
    public const string LogFileExtension = ".log";

    /// <summary>
    ///     Gets or sets the port used by PostgreSQL.
    /// </summary>
    [PostgreSqlConfiguration("port", "Port that PostgreSQL uses, can be configured through Service Control",
        PostgreSqlConfigurationParameterType.Dynamic)]
    public int Port { get; set; }

    /// <summary>
    ///     Gets or sets the listen addresses used by PostgreSQL.
    /// </summary>
    [PostgreSqlConfiguration("listen_addresses", null, PostgreSqlConfigurationParameterType.Dynamic)]
    public string Host { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the maximum number of concurrent connections.
    /// </summary>
    [PostgreSqlConfiguration("max_connections", null, PostgreSqlConfigurationParameterType.Static)]
    public int MaxConnections { get; set; } = 100;

    /// <summary>
    ///     Gets or sets the amount of memory used for the shared database server buffers.
    /// </summary>
    [PostgreSqlConfiguration("shared_buffers", null, PostgreSqlConfigurationParameterType.Static)]
    public NumericWithUnit SharedBuffers { get; set; } = "128MB";

    /// <summary>
    ///     Gets or sets the destination to which PostgreSQL writes log messages.
    /// </summary>
    [PostgreSqlConfiguration("log_destination", null, PostgreSqlConfigurationParameterType.Static)]
    public string LogDestination { get; set; } = "stderr";

    /// <summary>
    ///     Gets or sets a value indicating whether PostgreSQL collects and writes server log messages using the logging
    ///     collector.
    /// </summary>
    [PostgreSqlConfiguration("logging_collector", null, PostgreSqlConfigurationParameterType.Static)]
    public string LoggingCollector { get; set; } = "on";

    /// <summary>
    ///     Gets or sets the directory for PostgreSQL log files.
    /// </summary>
    [PostgreSqlConfiguration("log_directory", null, PostgreSqlConfigurationParameterType.Static)]
    public string LogDirectory { get; set; } = "log";

    /// <summary>
    ///     Gets or sets the filename of PostgreSQL log files.
    /// </summary>
    [PostgreSqlConfiguration("log_filename", null, PostgreSqlConfigurationParameterType.Static)]
    public string LogFilename { get; set; } = "postgresql-%Y-%m-%d_%H%M%S.log";

    /// <summary>
    ///     Gets or sets the minimum message severity level to write to PostgreSQL logs.
    /// </summary>
    [PostgreSqlConfiguration("log_min_messages", null, PostgreSqlConfigurationParameterType.Static)]
    public string LogMinMessages { get; set; } = "warning";

    /// <summary>
    ///     Gets or sets the minimum message severity level for logging SQL statements that cause errors.
    /// </summary>
    [PostgreSqlConfiguration("log_min_error_statement", null, PostgreSqlConfigurationParameterType.Static)]
    public string LogMinErrorStatement { get; set; } = "error";

    /// <summary>
    ///     Gets or sets the log line prefix.
    /// </summary>
    [PostgreSqlConfiguration("log_line_prefix", "Adds user, target database and source application",
        PostgreSqlConfigurationParameterType.Static)]
    public string LogLinePrefix { get; set; } = "%m [%p] %q%u@%d/%a ";

    /// <summary>
    ///     Gets or sets the SQL statement logging level.
    /// </summary>
    [PostgreSqlConfiguration("log_statement", "Enables logging of DDL and DCL statements",
        PostgreSqlConfigurationParameterType.Static)]
    public string LogStatement { get; set; } = "ddl";

    /// <summary>
    ///     Gets or sets a value indicating whether PostgreSQL logs checkpoints and restartpoints.
    /// </summary>
    [PostgreSqlConfiguration("log_checkpoints", "Disables logging of checkpoints and restartpoints",
        PostgreSqlConfigurationParameterType.Static)]
    public string LogCheckpoints { get; set; } = "off";

    /// <summary>
    ///     Gets or sets the timezone used for timestamps in PostgreSQL logs.
    /// </summary>
    [PostgreSqlConfiguration("log_timezone", null, PostgreSqlConfigurationParameterType.Static)]
    public string LogTimezone { get; set; } = "UTC";

    /// <summary>
    ///     Gets or sets the maximum age of a single PostgreSQL log file before it is rotated.
    /// </summary>
    [PostgreSqlConfiguration("log_rotation_age", "Disables time based rotation",
        PostgreSqlConfigurationParameterType.Static)]
    public string LogRotationAge { get; set; } = "0";

    /// <summary>
    ///     Gets or sets the maximum size of a single PostgreSQL log file before it is rotated.
    /// </summary>
    [PostgreSqlConfiguration("log_rotation_size", null, PostgreSqlConfigurationParameterType.Static)]
    public NumericWithUnit LogRotationSize { get; set; } = "50MB";

    /// <summary>
    ///     Gets or sets a value indicating whether PostgreSQL truncates files on time-based log rotation.
    /// </summary>
    [PostgreSqlConfiguration("log_truncate_on_rotation", "Only applies to time-based rotation which we do not use",
        PostgreSqlConfigurationParameterType.Static)]
    public string LogTruncateOnRotation { get; set; } = "off";

    /// <summary>
    ///     Creates a deep copy of the current <see cref="PostgreSqlConfiguration" />.
    /// </summary>
    /// <returns>A copy of the current configuration.</returns>
    public PostgreSqlConfiguration Copy() => new()
    {
        Host = Host,
        Port = Port,
        MaxConnections = MaxConnections,
        SharedBuffers = SharedBuffers,
        LogDestination = LogDestination,
        LoggingCollector = LoggingCollector,
        LogDirectory = LogDirectory,
        LogFilename = LogFilename,
        LogMinMessages = LogMinMessages,
        LogMinErrorStatement = LogMinErrorStatement,
        LogLinePrefix = LogLinePrefix,
        LogStatement = LogStatement,
        LogCheckpoints = LogCheckpoints,
        LogTimezone = LogTimezone,
        LogRotationAge = LogRotationAge,
        LogRotationSize = LogRotationSize,
        LogTruncateOnRotation = LogTruncateOnRotation
    };
}
