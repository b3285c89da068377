/*
 * Prints command-line help. First comes the error message, if there is one, then a usage line and
 * aligned two-column lists of options chosen by the current command. Each option's text comes from
 * a static table keyed by option name. For backup and restore, the options listed are those
 * ParametersAnalyzer finds on the parameters, sorted by usage order. Every option it finds must
 * have a table entry, or InvalidOperationException is thrown. Descriptions are word-wrapped to fit
 * the console width, and a '|' in a description starts a new line.
 */
using DbConsole.CommandLine;
using DbConsole.CommandLine.Arguments;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Text;

namespace DbConsole.Console;

[SingleInstance]
internal class Usage : IUsage
{
    /// <summary>
    /// The keys must match the names in the Option attributes. Each entry pairs the syntax text
    /// built by Syntax with a description, and '|' in a description marks a paragraph break for
    /// WrapText.
    /// </summary>
    private static readonly Dictionary<string, (string syntax, string description)> OptionsUsage = new()
    {
        { "host", (Syntax("host", "<HOST>"), "Optional. Host to be used when connecting to the database cluster. Will use system default if accessible and not specified.") },
        { "port", (Syntax("port", "<PORT>"), "Optional. Port to be used when connecting to the database cluster. Will use system default if accessible and not specified.") },
        { "username", (Syntax("username", "<USERNAME>"), "Optional. Superuser name to be used when connecting to the database cluster. Will use system default if accessible and not specified.") },
        { "password", (Syntax("password", "<PASSWORD>"), $"Optional. Superuser password to be used when connecting to the database cluster. Will use system default if accessible and not specified. Will prompt for password if not provided and either system default is not accessible or {Syntax("username")} is specified." +
                                                         "|NOTE! Providing the password as a command line argument may impose a security risk, as it can be visible in the process list and shell history.") },
        { "no-prompt", (Syntax("no-prompt"), "Optional. Will suppress any confirmation prompts.") },

        { "cluster", (Syntax("cluster"), "Creates a backup of the global cluster information.") },
        { "database", (Syntax("database", "<DATABASE_NAME> [..]"), Txt.I($"Creates a backup of the specified database. Multiple databases allowed.")) },
        { "all", (Syntax("all"), Txt.I($"Creates backups of the cluster and all databases. Requires application to run with administrative privileges. Cannot be combined with {Syntax("cluster")} or {Syntax("database")}.")) },
        { "output-directory", (Syntax("output-directory", "<PATH>"), "Optional. A location in which a subfolder will be created with the resulting backup files. Absolute or relative path (relative to current directory). Current directory will be used if not specified." +
                                                                     "|NOTE! Make sure to specify a secure location for the output. It may contain sensitive information.") },
        { "exclude-schema-pattern", (Syntax("exclude-schema-pattern", "<PATTERN> [..]"), "Optional. A pattern that will be used to exclude schemas from the backup. Multiple patterns allowed.") },
        { "exclude-table-pattern", (Syntax("exclude-table-pattern", "<PATTERN> [..]"), "Optional. A pattern that will be used to exclude tables from the backup. Multiple patterns allowed.") },
        { "backup-file", (Syntax("backup-file", "<FILE_PATH> [..]"), Txt.I($"Path to a cluster backup file ({".dbcbackup"}) and/or database backup files ({".dbbackup"}) to restore. Multiple files allowed. Absolute or relative path (relative to current directory). Cannot be combined with {Syntax("all-from-archive")}.",
                                                                    $"|NOTE! Only use backup files from trusted sources, as restoring malicious backup files may compromise your system security.")) },
        { "all-from-archive", (Syntax("all-from-archive", "<FILE_OR_FOLDER_PATH>"), Txt.I($"Path to system backup zip file or a folder containing backup files to restore. All backup files found will be restored. Cannot be combined with {Syntax("backup-file")}.",
                                                                                   $"|NOTE! Only use backup files from trusted sources, as restoring malicious backup files may compromise your system security.")) },
        { "allow-database-overwrite", (Syntax("allow-database-overwrite"), "Optional. Will overwrite existing databases (by deleting before restoring).") },
        { "allow-tablespace-reuse", (Syntax("allow-tablespace-reuse"), "Optional. Will re-use existing tablespaces unmodified (the operation will not fail when a tablespace already exist).") },
        { "allow-tablespace-fallback", (Syntax("allow-tablespace-fallback"), "Optional. Allow creation of tablespaces using different locations compared to what was used when being backed up. Will happen in case the targeted tablespace location cannot be used.") }
    };

    private IConsole console;

    public Usage(IConsole console)
    {
        this.console = console;
    }

    /// <summary>
    /// Trailing periods are trimmed and exactly one is added back, so "Command missing" and "Bad
    /// value.." print as "Command missing." and "Bad value.". For a command other than None, Backup
    /// or Restore, only the message is printed.
    /// </summary>
    public void Print(Parameters parameters, Exception exception = null)
    {
        if (exception != null)
        {
            console.WriteLine(exception.Message.TrimEnd('.') + ".");
            console.WriteLine();
        }

        switch (parameters.Command)
        {
            case Command.None:
                // With no command chosen, only the command list and --help are shown. Connection
                // options do not appear here.
                Print("DbConsole [command] [general-options] [command-options]",
                    ("Commands", new (string syntax, string description)[]
                    {
                        ("backup", "Backs up a cluster and/or databases."),
                        ("restore", "Restores a cluster and/or database backups.")
                    }),
                    ("General options", new (string syntax, string description)[]
                    {
                        (Syntax("help"), "Show command line help.")
                    }
                    ));
                break;
            case Command.Backup:
                Print("DbConsole backup [options]",
                    "Options",
                    GetOptionsUsage(parameters));
                break;
            case Command.Restore:
                Print("DbConsole restore [options]",
                    "Options",
                    GetOptionsUsage(parameters));
                break;
        }
    }

    private static (string syntax, string description)[] GetOptionsUsage(Parameters parameters)
    {
        // Options are sorted by their usage order, so lower numbers print first. The backup
        // options use 10 to 15 and the general options use 100 to 104.
        var optionNames = ParametersAnalyzer.ExtractOptions(parameters).OrderBy(option => option.usageOrder).Select(option => option.name).ToArray();

        // Checking every name first means a missing entry fails with a clear message. The
        // dictionary indexer below would throw a less helpful KeyNotFoundException.
        if (optionNames.Any(optionName => !OptionsUsage.ContainsKey(optionName)))
        {
            throw new InvalidOperationException("One or more options in parameter classes does not have usage specified");
        }

        return optionNames.Select(optionName => OptionsUsage[optionName]).ToArray();
    }

    private void Print(string usageSyntax, string header, params (string syntax, string description)[] options)
    {
        Print(usageSyntax, (header, options));
    }

    /// <summary>
    /// Each first line is the margin (2 spaces), then the syntax padded to the longest syntax
    /// across all sections, then the indent (3 spaces), then the description. With a width of 80
    /// and a longest syntax of 30, descriptions wrap at 45 characters. When Width is int.MaxValue,
    /// they do not wrap.
    /// </summary>
    private void Print(string usageSyntax, params (string header, (string syntax, string description)[] options)[] optionSections)
    {
        var indent = new string(' ', 3);
        var margin = new string(' ', 2);
        var maxSyntaxLength = optionSections.SelectMany(x => x.options).Max(x => x.syntax.Length);
        var maxDescriptionWidth = console.Width - indent.Length - maxSyntaxLength - margin.Length;

        console.WriteLine("Usage:");
        console.WriteLine(margin + usageSyntax);

        foreach (var (header, options) in optionSections)
        {
            console.WriteLine();
            console.WriteLine(header + ":");

            // A blank line separates options within a section, but none comes before the first.
            foreach (var (syntax, description, first) in options.Select((option, i) => (option.syntax, option.description, i == 0)))
            {
                if (!first)
                {
                    console.WriteLine();
                }

                foreach (var (descriptionLine, firstLine) in WrapText(description, maxDescriptionWidth).Select((line, i) => (line, i == 0)))
                {
                    // Continuation lines are padded to the same total length, so they line up
                    // under the description column.
                    console.WriteLine(firstLine ? margin + syntax.PadRight(maxSyntaxLength) + indent + descriptionLine : descriptionLine.PadLeft(margin.Length + maxSyntaxLength + indent.Length + descriptionLine.Length));
                }
            }
        }
    }

    /// <summary>
    /// Every '|' paragraph starts a new line. A word joins the current line while the line's length
    /// plus a space plus the word fits within maxLineLength. Otherwise the word starts a new line,
    /// and a word longer than the limit stays whole. Lines are built with a leading space that
    /// counts toward the limit and is trimmed at the end. With a limit of 10, "aa bb cc" becomes "
    /// aa bb cc" (9 characters) and is returned as "aa bb cc".
    /// </summary>
    private static IEnumerable<string> WrapText(string text, int maxLineLength)
    {
        IList<string> lines = new List<string>();

        foreach (var paragraph in text.Split('|', StringSplitOptions.RemoveEmptyEntries))
        {
            lines.Add(string.Empty);

            foreach (var word in paragraph.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (lines[^1].Length + 1 + word.Length > maxLineLength)
                {
                    lines.Add(word);
                }
                else
                {
                    lines[^1] += " " + word;
                }
            }
        }

        return lines.Select(line => line.Trim());
    }

    /// <summary>
    /// Syntax("cluster") gives "--cluster" because the trailing space is trimmed. Syntax("host",
    /// "&lt;HOST&gt;") gives "--host &lt;HOST&gt;".
    /// </summary>
    private static string Syntax(string option, string syntax = null)
    {
        return Txt.I($"--{option} {syntax}").Trim();
    }
}
