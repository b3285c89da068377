/*
 * Option names used in OptionAttribute declarations on parameter properties. They are grouped as
 * connection and prompting options, backup options and restore options.
 */
namespace DbConsole.CommandLine
{
    internal static class Options
    {
        public const string Help = "help";
        public const string Host = "host";
        public const string Port = "port";
        public const string Username = "username";
        public const string Password = "password";
        public const string NoPrompt = "no-prompt";

        /// <summary>
        /// Backup options; ParametersValidator requires cluster, database or all for a backup, and
        /// all excludes the other two.
        /// </summary>
        public const string Cluster = "cluster";
        public const string Database = "database";
        public const string All = "all";
        public const string OutputDirectory = "output-directory";
        public const string ExcludeSchemaPattern = "exclude-schema-pattern";
        public const string ExcludeTablePattern = "exclude-table-pattern";

        /// <summary>
        /// Restore options, used by RestoreParameters with usage orders 30 to 34 in this order.
        /// </summary>
        public const string BackupFile = "backup-file";
        public const string AllFromArchive = "all-from-archive";
        public const string AllowDatabaseOverwrite = "allow-database-overwrite";
        public const string AllowTablespaceReuse = "allow-tablespace-reuse";
        public const string AllowTablespaceFallback = "allow-tablespace-fallback";
    }
}
