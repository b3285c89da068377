using System.IO;
using System.Linq;
using Xunit;

namespace AcmAdminConsole.Tests
{
    /// <summary>
    /// AdmAdminConsole.exe as an administrator runs it: settings written to the ACM server's registry key, a backup
    /// asked of the running ACM server over its IPC channel, and the answers to wrong input.
    /// </summary>
    public class AcmAdminConsoleTests
    {
        private const int ReturnError = 255;

        [Fact]
        public void NameAndTelemetry_AreWrittenToTheServerKey()
        {
            using (var machine = new MachineSandbox())
            {
                var (exitCode, output, error) = machine.RunConsole("--name=AcmConsoleTest", "--telemetry=true");

                Assert.True(exitCode == 0, output + error);
                Assert.Equal("AcmConsoleTest", machine.ReadServerValue("serverFriendlyName"));
                Assert.Equal("1", machine.ReadServerValue("Telemetry"));
            }
        }

        [Fact]
        public void Backup_AsksTheRunningServer_WhichCopiesItsDatabaseIntoTheBackupFolderSet()
        {
            using (var machine = new MachineSandbox())
            {
                var database = Path.Combine(machine.Root, "ADM.FDB");
                File.WriteAllText(database, "database content");
                var backupDirectory = Path.Combine(machine.Root, "backup");
                var set = machine.RunConsole("--backupdir=" + backupDirectory, "--port=" + MachineSandbox.FreePort());
                Assert.True(set.ExitCode == 0, set.Output + set.Error);
                machine.StartServer(database);

                var (exitCode, output, error) = machine.RunConsole("--backup");

                Assert.True(exitCode == 0, output + error);
                var backup = Directory.GetFiles(backupDirectory, "ADM_*.FDB").Single();
                Assert.Equal("database content", File.ReadAllText(backup));
            }
        }

        [Fact]
        public void Backup_WithNoServerRunning_FailsWithAnError()
        {
            using (var machine = new MachineSandbox())
            {
                var (exitCode, _, error) = machine.RunConsole("-b");

                Assert.Equal(ReturnError, exitCode);
                Assert.Contains("Backup failed. Could not contact ADM server", error);
            }
        }

        /// <summary>
        /// ACM's database runs in the server's own service, so the service control's database buttons act on it as the
        /// server's options do (here Mono has no service manager, and both fail alike).
        /// </summary>
        [Theory]
        [InlineData("--startdatabase", "--start")]
        [InlineData("--stopdatabase", "--stop")]
        [InlineData("--restartdatabase", "--restart")]
        public void DatabaseServiceOptions_ActOnTheServerService(string databaseOption, string serverOption)
        {
            using (var machine = new MachineSandbox())
            {
                var database = machine.RunConsole(databaseOption);
                var server = machine.RunConsole(serverOption);

                Assert.DoesNotContain("Unknown option", database.Error);
                Assert.Equal(server, database);
            }
        }

        [Theory]
        [InlineData("--nosuchoption", "Unknown option")]
        [InlineData("--telemetry=on", "Could not set Telemetry.")]
        [InlineData("--port=abc", "Could not set port.")]
        [InlineData("--proxyport=3128x", "Could not set proxy port.")]
        public void WrongInput_IsReportedAndEndsTheRunWithAnError(string argument, string message)
        {
            using (var machine = new MachineSandbox())
            {
                var (exitCode, _, error) = machine.RunConsole(argument);

                Assert.Equal(ReturnError, exitCode);
                Assert.Contains(message, error);
            }
        }

        [Fact]
        public void NoOption_PrintsTheUsage()
        {
            using (var machine = new MachineSandbox())
            {
                var (exitCode, output, _) = machine.RunConsole();

                Assert.Equal(0, exitCode);
                Assert.Contains("--backup|-b", output);
                Assert.Contains("--port|-o=port", output);
            }
        }
    }
}
