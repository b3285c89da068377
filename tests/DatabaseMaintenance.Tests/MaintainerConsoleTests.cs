using System.IO;
using System.Threading.Tasks;
using DatabaseMaintainerConsole;
using Telvonex.DependencyInjection;
using Xunit;

namespace DatabaseMaintenance.Tests
{
    /// <summary>
    /// 041's maintenance run as Program.Main joins it: the container over both assemblies, the
    /// operations class, a product whose Windows service is not there.
    /// </summary>
    public class MaintainerConsoleTests
    {
        private sealed class TestProduct : ITelvonexProduct
        {
            public TestProduct(string serverDataDirectory) => ServerDataDirectory = serverDataDirectory;
            public string DatabaseMaintainerDirectory => Path.Combine(ServerDataDirectory, "Maintainer");
            public string TelvonexService => "PribeVo";
            public string DataDirectory => ServerDataDirectory;
            public string ServerDataDirectory { get; }
            public MaintenanceCaller MaintenanceCaller => MaintenanceCaller.AcsSetup;
        }

        private static Task<int> RunAsync(string serverDataDirectory)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(new[] { "DatabaseMaintainerConsole", "DatabaseMaintenance" });
            var container = builder.Build();
            return container.Resolve<DatabaseMaintenanceOperations>().RunMaintenanceAsync(new TestProduct(serverDataDirectory));
        }

        [Fact]
        public async Task Maintenance_of_a_Firebird_database_backs_it_up_rebuilds_it_and_keeps_its_rows()
        {
            using var database = new FirebirdTestDatabase().Create();

            Assert.Equal(DatabaseMaintenanceOperations.SuccessResult, await RunAsync(database.Folder));

            Assert.Equal(3, System.Convert.ToInt32(database.Scalar("SELECT COUNT(*) FROM CAMERAS")));
            Assert.Equal("1", database.Scalar("SELECT DBVALUE FROM APPSETTINGS WHERE DBKEY = 'AcsSetupCounter'"));
            // No registry backup folder here, so the pre-maintenance copy goes to "backup" beside the database.
            Assert.NotEmpty(Directory.GetFileSystemEntries(Path.Combine(database.Folder, "backup"), "PreMaintenance_*"));
        }

        [Fact]
        public async Task A_database_file_that_cannot_be_opened_fails_the_run_and_no_databases_succeed()
        {
            using var database = new FirebirdTestDatabase();
            Assert.Equal(DatabaseMaintenanceOperations.SuccessResult, await RunAsync(database.Folder));

            await File.WriteAllTextAsync(database.FilePath, "not a database");
            Assert.Equal(DatabaseMaintenanceOperations.FailedResult, await RunAsync(database.Folder));
        }

        [Theory]
        [InlineData(MaintenanceResult.Success, true, false, false)]
        [InlineData(MaintenanceResult.SuccessByUsingDefaultBackupFolder, true, false, false)]
        [InlineData(MaintenanceResult.BackupFileCreationFailed, false, true, false)]
        [InlineData(MaintenanceResult.DatabaseAccessFailed, false, true, false)]
        [InlineData(MaintenanceResult.RebuildFailed, false, false, true)]
        [InlineData(MaintenanceResult.CompressionFailed, false, false, false)]
        public void Results_sort_into_success_early_failure_and_possibly_replaced_database(MaintenanceResult result, bool success, bool beforeShutdown, bool mayHaveReplaced)
        {
            Assert.Equal(success, result.IsSuccess());
            Assert.Equal(beforeShutdown, result.IsFailureBeforeShutdown());
            Assert.Equal(mayHaveReplaced, result.MayHaveReplacedDatabase());
        }
    }
}
