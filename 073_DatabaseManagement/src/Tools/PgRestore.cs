/*
 * Wraps the pg_restore.exe tool in two ways: ExecuteAsync restores a backup file into the database
 * described by a connection info, and GetDatabaseNameOrDefaultAsync reads the database name
 * recorded in a backup from its --list output. Both go through the base RunAsync. Restoring first
 * creates a temporary password file that lasts only for the tool run, and its path is handed to
 * GetConnectionUri for the --dbname argument.
 */
using System.Text.RegularExpressions;
using Telvonex.Core.Text;
using DatabaseManagement.Connection;
using DatabaseManagement.RuntimeEnvironment;
using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Tools
{
    internal class PgRestore : CommandLineTool, IPgRestore
    {
        /// <summary>
        /// Matches a --list header line such as "; dbname: sales" and captures the name after
        /// dbname (here sales) without the surrounding whitespace.
        /// </summary>
        private static readonly Regex DatabaseNameRegex = new Regex(@"^;\s*dbname:\s*(\S+)\s*$", RegexOptions.Compiled);

        private readonly Func<IDatabaseConnectionInfo, IProtectedPasswordFile> protectedPasswordFileProvider;

        public PgRestore(IPostgreSqlInstallationLocationProvider postgreSqlInstallationLocationProvider, 
                         Func<IDatabaseConnectionInfo, IProtectedPasswordFile> protectedPasswordFileProvider, 
                         Func<ICommandLineToolLogger> loggerProvider) 
            : base(postgreSqlInstallationLocationProvider, loggerProvider)
        {
            this.protectedPasswordFileProvider = protectedPasswordFileProvider;
        }

        protected override string ToolFileName => "pg_restore.exe";

        public async Task<int> ExecuteAsync(IDatabaseConnectionInfo databaseConnectionInfo, IFileInfoWrapper backupFile, bool overwriteExisting, CancellationToken ct)
        {
            // The password file is disposed only after the awaited run finishes, so it exists for
            // the whole pg_restore process; the tool's exit code is returned unchanged.
            using (IProtectedPasswordFile passwordFile = protectedPasswordFileProvider.Invoke(databaseConnectionInfo))
            {
                return await RunAsync(GetArguments(databaseConnectionInfo, passwordFile.FullName, backupFile, overwriteExisting), ct);
            }
        }

        public async Task<string?> GetDatabaseNameOrDefaultAsync(IFileInfoWrapper backupFile, CancellationToken ct)
        {
            string? databaseName = null;
            // The callback consumes output lines as they stream and keeps the first captured name;
            // lines that don't match become null and are skipped, so the result stays null when no
            // header line matches.
            await RunAsync(
                Txt.I($@"--list ""{backupFile.FullName}"""), ct,
                outputLineStreamer =>
                    databaseName = outputLineStreamer
                                   .Select(line =>
                                               {
                                                   Match match = DatabaseNameRegex.Match(line);
                                                   if (!match.Success)
                                                   {
                                                       return null;
                                                   }

                                                   return match.Groups[1].Value;
                                               })
                                   .Where(name => name != null)
                                   .FirstOrDefault());

            return databaseName;
        }

        private static string GetArguments(IDatabaseConnectionInfo databaseConnectionInfo, 
                                           string passwordFileName,
                                           IFileInfoWrapper fileInfo, 
                                           bool overwriteExisting)
        {
            // --create makes pg_restore create the database before restoring into it, and
            // --exit-on-error stops at the first failing statement instead of carrying on.
            var arguments = new List<FormattableString>
                            {
                                $@"--dbname={databaseConnectionInfo.GetConnectionUri(passwordFileName)} ",
                                $@"--create ",
                                $@"--exit-on-error ",
                                $@"--no-password "
                            };

            // Together with --create, --clean drops the existing database before recreating it,
            // and --if-exists keeps that drop from failing when the database is absent.
            if (overwriteExisting)
            {
                arguments.Add($@"--clean ");
                arguments.Add($@"--if-exists ");
            }

            // The backup path goes last and in quotes, so a path containing spaces stays a single
            // argument.
            arguments.Add($@"""{fileInfo.FullName}""");

            return Txt.I(arguments.ToArray());
        }
    }
}
