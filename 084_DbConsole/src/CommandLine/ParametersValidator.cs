/*
 * Enforces cross-option rules after parsing. It dispatches on the command to a backup or a restore
 * check, and each check throws CommandLineException at the first rule broken, so later rules can
 * assume the earlier ones held. A backup needs exactly one way of choosing targets and allows
 * exclusion patterns only for a single database. A restore needs either backup files or one
 * archive, and checks kinds before existence.
 */
using DbConsole.CommandLine.Path;
using System;
using System.Linq;

namespace DbConsole.CommandLine
{
    internal class ParametersValidator : IParametersValidator
    {
        public void Validate(Parameters parameters)
        {
            ArgumentNullException.ThrowIfNull(parameters, nameof(parameters));

            switch (parameters.Command)
            {
                // None is the unset command value, so a missing command fails here; the default
                // branch accepts any other value without checks.
                case Command.None:
                    throw new CommandLineException("Command argument missing");
                case Command.Backup:
                    Validate(parameters.Backup);
                    break;
                case Command.Restore:
                    Validate(parameters.Restore);
                    break;
                default:
                    break;
            }
        }

        private static void Validate(BackupParameters parameters)
        {
            // At least one target is required: all, cluster, or one or more databases.
            if (!parameters.Cluster && !parameters.Databases.HasValue && !parameters.All)
            {
                throw new CommandLineException("Must specify to backup either all or cluster and/or specific databases");
            }

            // All is exclusive: cluster plus all fails, while cluster plus databases passes.
            if (parameters.Cluster || parameters.Databases.HasValue)
            {
                if (parameters.All)
                {
                    throw new CommandLineException("Cannot specify to backup all when cluster or specific databases are specified");
                }
            }

            // The output directory is optional, but if given it must already exist; nothing here
            // creates it.
            if (parameters.OutputDirectory.HasValue &&
                !parameters.OutputDirectory.Value.Exists)
            {
                throw new CommandLineException("Output directory does not exist");
            }

            // All with any pattern fails, and two databases with a pattern fails, while cluster
            // plus one database with a pattern passes.
            if ((parameters.All ||
                (parameters.Databases.HasValue && parameters.Databases.Value.Count > 1)) && 
                (parameters.ExcludeSchemaPatterns.HasValue || parameters.ExcludeTablePatterns.HasValue))

            {
                throw new CommandLineException("Cannot specify exclusions when targeting multiple databases");
            }
        }

        private static void Validate(RestoreParameters parameters)
        {
            // This check and the next one together allow exactly one source, rejecting both
            // neither and both.
            if (!parameters.BackupFiles.HasValue && !parameters.AllFromArchive.HasValue)
            {
                throw new CommandLineException("Must specify to restore either backup files or all from an archive");
            }

            if (parameters.BackupFiles.HasValue && parameters.AllFromArchive.HasValue)
            {
                throw new CommandLineException("Cannot specify to restore all from an archive when backup files are specified");
            }

            // Kinds are checked before existence, so a wrongly named file that is also missing
            // reports the kind error.
            if (parameters.BackupFiles.HasValue && 
                parameters.BackupFiles.Value.Any(filePath => !filePath.IsClusterBackupFile() && !filePath.IsDatabaseBackupFile()))
            {
                throw new CommandLineException("One or more of the specified backup files are not a cluster or database backup file");
            }

            // Any number of database backup files is allowed, but at most one cluster backup file.
            if (parameters.BackupFiles.HasValue &&
                parameters.BackupFiles.Value.Count(filePath => filePath.IsClusterBackupFile()) > 1)
            {
                throw new CommandLineException("Cannot specify multiple cluster backup files");
            }

            if (parameters.BackupFiles.HasValue && 
                parameters.BackupFiles.Value.Any(filePath => !filePath.Exists))
            { 
                throw new CommandLineException("One or more of the specified backup files does not exist");
            }

            if (parameters.AllFromArchive.HasValue)
            {
                // Extension is empty for anything that is not an existing file, so a path that
                // does not exist fails this check; the comparison ignores case, so archive.ZIP
                // passes.
                if (!parameters.AllFromArchive.Value.IsDirectory &&
                    !string.Equals(parameters.AllFromArchive.Value.Extension, RestoreParameters.ArchiveFileExtension, StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new CommandLineException($"The specified archive must be either a directory or a system backup archive file");
                }

                if (!parameters.AllFromArchive.Value.Exists)
                {
                    throw new CommandLineException($"The specified archive does not exist");
                }
            }
        }
    }
}
