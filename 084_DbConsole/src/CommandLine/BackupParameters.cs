/*
 * Holds the option values for the backup command as six optional arguments. Each one carries an
 * Option attribute that gives its command-line name and a usage order from 10 to 15, and those
 * numbers set where it appears in the help listing. The constructor builds a fresh argument object
 * for every option. OptionsToString returns one name/value string per option in a fixed order, and
 * Parameters.ToString merges these into its summary.
 */
using DbConsole.CommandLine.Arguments;
using DbConsole.CommandLine.Path;

namespace DbConsole.CommandLine;

internal class BackupParameters : IParameters
{
    public BackupParameters(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders)
    {
        Cluster = BoolArgument.Optional;
        Databases = StringListArgument.Optional;
        All = BoolArgument.Optional;
        // The output directory is the only option that needs the file-system providers, which it
        // uses to build its path argument.
        OutputDirectory = PathArgument<DirectoryPath>.Optional(fileSystemInfoWrapperProviders);
        ExcludeSchemaPatterns = StringListArgument.Optional;
        ExcludeTablePatterns = StringListArgument.Optional;
    }

    [Option("cluster", 10)]
    public Argument<bool> Cluster { get; }

    [Option("database", 11)]
    public ListArgument<string> Databases { get; }

    [Option("all", 12)]
    public Argument<bool> All { get; }

    [Option("output-directory", 13)]
    public Argument<DirectoryPath> OutputDirectory { get; }

    [Option("exclude-schema-pattern", 14)]
    public ListArgument<string> ExcludeSchemaPatterns { get; }

    [Option("exclude-table-pattern", 15)]
    public ListArgument<string> ExcludeTablePatterns { get; }

    /// <summary>
    /// The order here only sets the order in the summary text. Parameters.ToString drops any null
    /// entries.
    /// </summary>
    public IEnumerable<string> OptionsToString()
    {
        yield return Cluster.NameAndValueOrDefault();
        yield return Databases.NameAndValueOrDefault();
        yield return All.NameAndValueOrDefault();
        yield return OutputDirectory.NameAndValueOrDefault();
        yield return ExcludeSchemaPatterns.NameAndValueOrDefault();
        yield return ExcludeTablePatterns.NameAndValueOrDefault();
    }
}
