/*
 * Wraps psql.exe to run a SQL script file against a database. ExecuteAsync creates a temporary
 * password file, passes its path to GetConnectionUri while building the arguments, and awaits the
 * run before the file is deleted.
 */
using Telvonex.Core.Text;
using DatabaseManagement.Connection;
using DatabaseManagement.RuntimeEnvironment;
using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Tools
{
    internal class Psql : CommandLineTool, IPsql
    {
        private readonly Func<IDatabaseConnectionInfo, IProtectedPasswordFile> protectedPasswordFileProvider;

        public Psql(IPostgreSqlInstallationLocationProvider postgreSqlInstallationLocationProvider,
                    Func<IDatabaseConnectionInfo, IProtectedPasswordFile> protectedPasswordFileProvider,
                    Func<ICommandLineToolLogger> loggerProvider)
            : base(postgreSqlInstallationLocationProvider, loggerProvider)
        {
            this.protectedPasswordFileProvider = protectedPasswordFileProvider;
        }

        protected override string ToolFileName => "psql.exe";

        public async Task ExecuteAsync(IDatabaseConnectionInfo databaseConnectionInfo, FileInfo fileInfo, CancellationToken ct)
        {
            using (IProtectedPasswordFile passwordFile = protectedPasswordFileProvider.Invoke(databaseConnectionInfo))
            {
                // Awaiting inside the using block keeps the password file in place until psql has
                // finished.
                await RunAsync(GetArguments(databaseConnectionInfo, passwordFile.FullName, fileInfo), ct);
            }
        }

        private static string GetArguments(IDatabaseConnectionInfo databaseConnectionInfo,
                                           string passwordFileName, 
                                           FileInfo fileInfo)
        {
            // --file runs the quoted script path, and --no-password stops psql from prompting, so
            // authentication depends on what the connection URI supplies.
            return Txt.I($@"--dbname={databaseConnectionInfo.GetConnectionUri(passwordFileName)} ",
                         $@"--file=""{fileInfo.FullName}"" ",
                         $@"--no-password");
        }
    }
}
