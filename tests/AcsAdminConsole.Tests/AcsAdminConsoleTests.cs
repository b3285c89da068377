using System.IO;
using System.Linq;
using Xunit;

namespace AcsAdminConsole.Tests
{
    /// <summary>
    /// AcsAdminConsole.exe as an administrator runs it: settings written to the server's registry key, a backup
    /// asked of the running ACS server over its IPC channel, and the answers to wrong input.
    /// </summary>
    public class AcsAdminConsoleTests
    {
        private const int ReturnError = 255;

        [Fact]
        public void Name_IsWrittenToTheServerKey_AndANegativeBackupCountIsStoredPositive()
        {
            using (var machine = new MachineSandbox())
            {
                var (exitCode, output, error) = machine.RunConsole("-name=AdminConsoleTest", "-backupcount=-3");

                Assert.True(exitCode == 0, output + error);
                Assert.Equal("AdminConsoleTest", machine.ReadServerValue("serverFriendlyName"));
                Assert.Equal("3", machine.ReadServerValue("BackupCount"));
            }
        }

        [Fact]
        public void Backup_AsksTheRunningServer_WhichCopiesItsDatabaseIntoTheBackupFolderSet()
        {
            using (var machine = new MachineSandbox())
            {
                Directory.CreateDirectory(machine.ServerDatabasesPath);
                File.WriteAllText(Path.Combine(machine.ServerDatabasesPath, "ACS.FDB"), "database content");
                var backupDirectory = Path.Combine(machine.Root, "backup");
                Assert.Equal(0, machine.RunConsole("-backupdir=" + backupDirectory).ExitCode);
                machine.StartServer();

                var (exitCode, output, error) = machine.RunConsole("-b");

                Assert.True(exitCode == 0, output + error);
                var backup = Directory.GetFiles(backupDirectory, "ACS_*.FDB").Single();
                Assert.Equal("database content", File.ReadAllText(backup));
            }
        }

        [Fact]
        public void Backup_WithNoServerRunning_FailsWithAnError()
        {
            using (var machine = new MachineSandbox())
            {
                var (exitCode, _, error) = machine.RunConsole("-backup");

                Assert.Equal(ReturnError, exitCode);
                Assert.Contains("Backup failed. Could not contact ACS server", error);
            }
        }

        [Theory]
        [InlineData("-nosuchoption", "Unknown option")]
        [InlineData("-port=abc", "Could not set port.")]
        [InlineData("-bypassproxy=yes", "Could not set bypass proxy.")]
        [InlineData("-webserviceport=80x", "Could not set web service port.")]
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
                Assert.Contains("-b, -backup", output);
                Assert.Contains("-backupcount <count>", output);
            }
        }
    }
}
