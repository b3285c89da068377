using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using AcmConfig.RegistryAccess;
using WellKnownObjects.IpcRemoteFacades.Status;
using WindowsClientApi.Common.IpcRemoteFacades.DatabaseBackup;
using WindowsClientApi.Common.RegistryAccess.Acm;
using WindowsClientApi.Common.Versions;
using Xunit;

namespace AcmService.Tests
{
    public class ConsoleStartTests : IDisposable
    {
        /// <summary>The server settings the tests wrote are taken out again.</summary>
        public void Dispose()
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(AcmServerRegistryKeys.ServerRegistryRootPath, true))
            {
                key?.DeleteValue(AcmServerRegistryKeys.PortNumberKey, false);
                key?.DeleteValue(AcmServerRegistryKeys.BackupDirKey, false);
                key?.DeleteValue(AcmServerRegistryKeys.BackupCountKey, false);
            }
        }

        [Fact]
        public void ConsoleStartHostsTheKernelConfigServicesOnLoopbackAtThePortFromTheRegistryAndStops()
        {
            var port = AcmServerRun.FreePort();
            AcmServerRun.SetPort(port);
            Version protocolVersion = null;
            StatusDto status = null;

            var output = AcmServerRun.Main(new[] { "startAsConsoleApp" }, () =>
            {
                var address = new EndpointAddress("http://127.0.0.1:" + port + "/ACM/IVersionFacade");
                using (var factory = new ChannelFactory<IVersionFacade>(new BasicHttpBinding(), address))
                {
                    protocolVersion = factory.CreateChannel().ProtocolVersion;
                }

                status = AcmServerRun.IpcFacade<IStatusIpcFacade>("status").Status;
            });

            Assert.Contains("WCF service open: http://127.0.0.1:" + port + "/ACM/IVersionFacade", output);
            Assert.Contains("server stopped", output);
            Assert.Equal(new Version(1, 0), protocolVersion);
            Assert.Equal(port, status.AcsHttpPort);
            Assert.Throws<EndpointNotFoundException>(() =>
            {
                using (var factory = new ChannelFactory<IVersionFacade>(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:" + port + "/ACM/IVersionFacade")))
                {
                    var unused = factory.CreateChannel().ProtocolVersion;
                }
            });
        }

        [Fact]
        public void BackupOverIpcCopiesTheDatabaseGivenOnTheCommandLineAndKeepsTheBackupCount()
        {
            var folder = Path.Combine(Path.GetTempPath(), "acm-backup-" + Guid.NewGuid().ToString("N"));
            var backupFolder = Path.Combine(folder, "backup");
            Directory.CreateDirectory(backupFolder);
            var database = Path.Combine(folder, "ADM.FDB");
            File.WriteAllText(database, "database content");
            var olderBackup = Path.Combine(backupFolder, "ADM_20000101_000000.FDB");
            File.WriteAllText(olderBackup, "old");
            var registry = new ServerRegistryAccessor(true);
            registry.SetBackupDirectory(backupFolder);
            registry.SetBackupCount(1);
            AcmServerRun.SetPort(AcmServerRun.FreePort());
            System.Collections.Generic.IDictionary<string, string> backups = null;

            AcmServerRun.Main(new[] { "startAsConsoleApp", "database=" + database }, () =>
            {
                backups = AcmServerRun.IpcFacade<IDatabaseBackupFacade>("backup").BackupDatabases();
            });

            var backup = Assert.Single(backups);
            Assert.Equal("adm.fdb", backup.Key);
            Assert.Equal("database content", File.ReadAllText(backup.Value));
            Assert.False(File.Exists(olderBackup));
            Assert.Single(Directory.GetFiles(backupFolder));
        }

        [Fact]
        public void AnUnknownOptionStopsTheStartBeforeTheServerRuns()
        {
            var error = Assert.Throws<AcmServerRun.StartFailed>(() => AcmServerRun.Main(new[] { "startAsConsoleApp", "--noSuchOption" }, () => Assert.Fail("the server ran")));

            Assert.Contains("CA.Core.CommandLineOptionException: Unknown option '--noSuchOption'", error.Message);
        }

        [Fact]
        public void AMissingKernelConfigStopsTheStart()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");

            var error = Assert.Throws<AcmServerRun.StartFailed>(() => AcmServerRun.Main(new[] { "startAsConsoleApp", "kernelConfig=" + missing }, () => Assert.Fail("the server ran")));

            Assert.Contains("System.IO.FileNotFoundException: The server's kernel config is missing", error.Message);
            Assert.Contains(missing, error.Message);
        }
    }
}
