/*
 * Restore options, each an argument tagged with its option name and usage order. The constructor
 * makes every option optional, so the rule that backup files or an archive must be given lives in
 * ParametersValidator.
 */
using DbConsole.CommandLine.Arguments;
using DbConsole.CommandLine.Path;
using System.Collections.Generic;

namespace DbConsole.CommandLine
{
    internal class RestoreParameters : IParameters
    {
        /// <summary>
        /// ParametersValidator compares this against the archive's extension, ignoring case.
        /// </summary>
        public const string ArchiveFileExtension = ".zip";

        [Option(Options.BackupFile, 30)]
        public ListArgument<FilePath> BackupFiles { get; }

        [Option(Options.AllFromArchive, 31)]
        public Argument<FileOrDirectoryPath> AllFromArchive { get; }

        [Option(Options.AllowDatabaseOverwrite, 32)]
        public Argument<bool> AllowDatabaseOverwrite { get; }

        [Option(Options.AllowTablespaceReuse, 33)]
        public Argument<bool> AllowTablespaceReuse { get; }

        [Option(Options.AllowTablespaceFallback, 34)]
        public Argument<bool> AllowTablespaceFallback { get; }

        public RestoreParameters(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders)
        {
            BackupFiles = PathListArgument<FilePath>.Optional(fileSystemInfoWrapperProviders);
            AllFromArchive = PathArgument<FileOrDirectoryPath>.Optional(fileSystemInfoWrapperProviders);
            // Each read of BoolArgument.Optional returns a new instance, so the three flags share
            // no state.
            AllowDatabaseOverwrite = BoolArgument.Optional;
            AllowTablespaceReuse = BoolArgument.Optional;
            AllowTablespaceFallback = BoolArgument.Optional;
        }

        /// <summary>
        /// Yields one entry per option in a fixed order, with null for unset ones. With only a
        /// backup file given, the first entry shows its name and list and the other four are null,
        /// since a false flag counts as unset.
        /// </summary>
        public IEnumerable<string> OptionsToString()
        {
            yield return BackupFiles.NameAndValueOrDefault(nameof(BackupFiles));
            yield return AllFromArchive.NameAndValueOrDefault(nameof(AllFromArchive));
            yield return AllowDatabaseOverwrite.NameAndValueOrDefault(nameof(AllowDatabaseOverwrite));
            yield return AllowTablespaceReuse.NameAndValueOrDefault(nameof(AllowTablespaceReuse));
            yield return AllowTablespaceFallback.NameAndValueOrDefault(nameof(AllowTablespaceFallback));
        }
    }
}
