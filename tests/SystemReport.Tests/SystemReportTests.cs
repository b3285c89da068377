using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AcsSystemReport.Product;
using CA.Core.ApplicationSettings;
using CA.Core.SystemReport.Attributes;
using SystemReport.Private.Plugins;
using Telvonex.Core;
using Telvonex.SystemReport;
using Telvonex.SystemReport.Private;
using Telvonex.SystemReport.Utilities.Private;
using Xunit;

namespace SystemReport.Tests
{
    /// <summary>
    /// Report passes written into one zip: the database plug-in of 090 with 079's ACS database names, the computer
    /// information every pass adds, and the two passes (server, client) of the report window.
    /// </summary>
    public class SystemReportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "svc_report_" + Guid.NewGuid().ToString("N"));
        private readonly FileSystemOperations fileSystemOperations = new FileSystemOperations();

        public SystemReportTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task The_database_files_and_computer_information_are_written_to_the_report_zip()
        {
            var databases = Path.Combine(folder, "Databases");
            Directory.CreateDirectory(databases);
            File.WriteAllText(Path.Combine(databases, "ACS.FDB"), "main");
            File.WriteAllText(Path.Combine(databases, "ACS_LOGS.FDB"), "logs");
            File.WriteAllText(Path.Combine(databases, "ACS_RECORDINGS.FDB"), "recordings");
            var service = CreateService(databases);
            var zip = Path.Combine(folder, "AcsSystemReport.zip");
            var progress = new List<int>();
            var results = new Results<int>(value => { lock (progress) progress.Add(value); });

            await service.GenerateReportAsync(zip, "server", new[] { typeof(GeneralComputerInformation), typeof(DatabaseInformationAttribute) }, results, CancellationToken.None);
            await service.GenerateReportAsync(zip, "client", new[] { typeof(GeneralComputerInformation) }, results, CancellationToken.None);
            await results.WhenPostedAsync(CancellationToken.None);

            using (var archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal(
                    new[] { "client/computer.txt", "server/ACS.FDB", "server/ACS_LOGS.FDB", "server/ACS_RECORDINGS.FDB", "server/computer.txt" },
                    archive.Entries.Select(entry => entry.FullName).OrderBy(name => name, StringComparer.Ordinal));
                Assert.Equal("recordings", new StreamReader(archive.GetEntry("server/ACS_RECORDINGS.FDB").Open()).ReadToEnd());
                Assert.Contains("Machine: " + Environment.MachineName, new StreamReader(archive.GetEntry("client/computer.txt").Open()).ReadToEnd());
            }

            Assert.Equal(100, progress.Max());
        }

        [Fact]
        public async Task The_report_window_runs_the_server_pass_into_the_first_half_of_the_progress_and_the_client_pass_into_the_second()
        {
            var report = new global::SystemReport.Private.SystemReportService(CreateService(folder));
            var zip = Path.Combine(folder, "report.zip");
            var progress = new List<int>();
            // Results posts each value to the thread pool: the values are read once all are handled, in order of size.
            var results = new Results<int>(value => { lock (progress) progress.Add(value); });

            await report.GenerateReportAsync(zip, false, results, CancellationToken.None);
            await results.WhenPostedAsync(CancellationToken.None);

            Assert.Equal(new[] { 50, 50, 100, 100 }, progress.OrderBy(value => value));
            using (var archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal(new[] { "client/computer.txt", "server/computer.txt" }, archive.Entries.Select(entry => entry.FullName).OrderBy(name => name, StringComparer.Ordinal));
            }
        }

        [Fact]
        public async Task A_failing_plugin_fails_the_report_with_a_SystemReportException_and_leaves_no_zip()
        {
            var service = CreateService(folder);
            var zip = Path.Combine(folder, "failed.zip");

            var exception = await Assert.ThrowsAsync<SystemReportException>(() =>
                service.GenerateReportAsync(zip, "server", new[] { typeof(DatabaseInformationAttribute) }, new Results<int>(_ => { }), CancellationToken.None));

            Assert.IsType<FileNotFoundException>(exception.InnerException);
            Assert.False(File.Exists(zip));
        }

        private SystemReportService CreateService(string databasesFolder)
        {
            var pathInformation = new AcsDatabasePathInformation(Locations.For(databasesFolder));
            return new SystemReportService(new ISystemReportPlugin[]
            {
                new ComputerInformationPlugin(fileSystemOperations),
                new AllDatabasePlugin(fileSystemOperations, pathInformation),
            });
        }

        /// <summary>
        /// The locations the database names are joined to: only the databases folder.
        /// </summary>
        public class Locations : DispatchProxy
        {
            private string databasesFolder;

            public static ILocations For(string databasesFolder)
            {
                var locations = Create<ILocations, Locations>();
                ((Locations)(object)locations).databasesFolder = databasesFolder;
                return locations;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Assert.Equal("get_ServerDatabasesFilePath", targetMethod.Name);
                return databasesFolder;
            }
        }
    }
}
