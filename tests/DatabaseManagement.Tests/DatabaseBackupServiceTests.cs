using DatabaseManagement.Backup;
using DatabaseManagement.Configuration;
using DatabaseManagement.Connection;
using DatabaseManagement.Connection.Models;
using DatabaseManagement.RuntimeEnvironment;
using DatabaseManagement.Tools;
using DbConsole.Tests;
using Newtonsoft.Json;
using Telvonex.DependencyInjection;
using Xunit;

namespace DatabaseManagement.Tests;

/// <summary>
/// The backup service as the container joins it, on the local cluster described by
/// PostgreSqlInfo.json in the data folder, with the tools of the installed PostgreSQL.
/// </summary>
public sealed class DatabaseBackupServiceTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "dbmanagement-" + Guid.NewGuid().ToString("N"));
    private readonly IContainer container;

    private sealed class Locations(string folder) : IPostgreSqlInstallationLocationProvider, IPostgreSqlDataLocationProvider
    {
        public string PostgreSqlInstallationPath => PostgreSqlServer.InstallationPath;
        public string PostgreSqlDataPath => folder;
    }

    private sealed class ToolLogger : ICommandLineToolLogger
    {
        public ICommandLineToolLogger Initialize(string toolFileName) => this;
        public void LogStart(string filePath, string arguments) { }
        public void LogOutputLine(string line) { }
        public void LogErrorLine(string line) { }
        public void LogExit(int exitCode) { }
    }

    public DatabaseBackupServiceTests()
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, PostgreSqlInfoService.FileName), JsonConvert.SerializeObject(new PostgreSqlInfo
        {
            UserInfo = { Superuser = new Superuser { Username = PostgreSqlServer.Username, Password = PostgreSqlServer.Password } },
            Configuration = { Host = PostgreSqlServer.Host, Port = PostgreSqlServer.Port }
        }));

        var builder = new ContainerBuilder();
        builder.RegisterAllTypesInAssemblies("DatabaseManagement");
        builder.RegisterAsSingleInstance<IPostgreSqlInstallationLocationProvider>(new Locations(folder));
        builder.RegisterAsSingleInstance<IPostgreSqlDataLocationProvider>(new Locations(folder));
        builder.RegisterProvider<ICommandLineToolLogger>(() => new ToolLogger());
        container = builder.Build();
    }

    private IDatabaseBackupService Service => container.Resolve<IDatabaseBackupService>();

    private IDatabaseConnectionInfo Postgres => container.Resolve<Func<string, IDatabaseConnectionInfo>>()("postgres");

    [Fact]
    public async Task Cluster_backup_leaves_out_superusers_and_its_restore_brings_a_dropped_role_back()
    {
        PostgreSqlServer.Execute("postgres", "DROP ROLE IF EXISTS dbmanagement_role", "CREATE ROLE dbmanagement_role");
        var file = Path.Combine(folder, BackupNameProvider.GenerateClusterBackupFileName());

        var backup = await Service.BackupClusterAsync(file);
        PostgreSqlServer.Execute("postgres", "DROP ROLE dbmanagement_role");
        var restore = await Service.RestoreClusterAsync(Postgres, file, allowTablespaceFallback: false, allowTablespaceReuse: false);

        Assert.True(backup.Success);
        Assert.Contains("dbmanagement_role", backup.ClusterInfo.Roles);
        Assert.DoesNotContain(PostgreSqlServer.Username, backup.ClusterInfo.Roles);
        Assert.True(restore.Success);
        Assert.Equal(true, PostgreSqlServer.Scalar("postgres", "SELECT EXISTS(SELECT 1 FROM pg_roles WHERE rolname = 'dbmanagement_role')"));
        await Assert.ThrowsAsync<IOException>(() => Service.BackupClusterAsync(file));
    }

    [Fact]
    public async Task Database_backup_restores_into_a_dropped_database_and_refuses_an_existing_one()
    {
        PostgreSqlServer.Execute("postgres", "DROP DATABASE IF EXISTS dbmanagement_job WITH (FORCE)", "CREATE DATABASE dbmanagement_job");
        PostgreSqlServer.Execute("dbmanagement_job", "CREATE TABLE cameras (id integer)", "INSERT INTO cameras VALUES (1), (2)",
                                 "CREATE TABLE scratch (id integer)", "INSERT INTO scratch VALUES (1)");
        var file = Path.Combine(folder, BackupNameProvider.GenerateDatabaseBackupFileName("dbmanagement_job"));

        var backup = await Service.BackupDatabaseAsync(Postgres.CopyForDatabase("dbmanagement_job"), file, new Exclude { TablePatterns = ["scratch"] });
        var refused = await Service.RestoreDatabaseAsync(Postgres, file, allowDatabaseOverwrite: false);
        PostgreSqlServer.Execute("postgres", "DROP DATABASE dbmanagement_job WITH (FORCE)");
        var restore = await Service.RestoreDatabaseAsync(Postgres, file, allowDatabaseOverwrite: false);

        Assert.True(backup.Success);
        Assert.True(backup.FileSize > 0);
        Assert.False(refused.Success);
        Assert.True(refused.DatabaseAlreadyExisted);
        Assert.True(restore.Success);
        Assert.False(restore.DatabaseAlreadyExisted);
        Assert.Equal(2L, PostgreSqlServer.Scalar("dbmanagement_job", "SELECT count(*) FROM cameras"));
        Assert.Equal(false, PostgreSqlServer.Scalar("dbmanagement_job", "SELECT EXISTS(SELECT 1 FROM pg_tables WHERE tablename = 'scratch')"));
    }

    [Fact]
    public async Task Cluster_restore_tablespaces_follow_the_reuse_and_fallback_rules()
    {
        var file = Path.Combine(folder, "tablespaces.dbcbackup");
        await File.WriteAllLinesAsync(file,
        [
            "CREATE TABLESPACE pg_default OWNER postgres LOCATION '/var/lib/existing';",
            "CREATE ROLE dbmanagement_fallback_role;"
        ]);
        var missingLocation = Path.Combine(folder, "missing.dbcbackup");
        await File.WriteAllLinesAsync(missingLocation, ["CREATE TABLESPACE dbmanagement_space OWNER postgres LOCATION '/nonexistent/dbmanagement';"]);

        Assert.False((await Service.RestoreClusterAsync(Postgres, file, allowTablespaceFallback: false, allowTablespaceReuse: false)).Success);
        Assert.True((await Service.RestoreClusterAsync(Postgres, file, allowTablespaceFallback: false, allowTablespaceReuse: true)).Success);
        Assert.False((await Service.RestoreClusterAsync(Postgres, missingLocation, allowTablespaceFallback: false, allowTablespaceReuse: false)).Success);
        var fallback = await Service.RestoreClusterAsync(Postgres, missingLocation, allowTablespaceFallback: true, allowTablespaceReuse: false);
        Assert.True(fallback.Success && fallback.TablespaceFallbackUsed);
        Assert.Equal(false, PostgreSqlServer.Scalar("postgres", "SELECT EXISTS(SELECT 1 FROM pg_tablespace WHERE spcname = 'dbmanagement_space')"));
    }

    [Theory]
    [InlineData("plain", "*:*:*:*:plain")]
    [InlineData(@"a:b\c", @"*:*:*:*:a\:b\\c")]
    public void Password_file_line_escapes_colon_and_backslash(string password, string expected)
    {
        var connectionInfo = new CustomDatabaseConnectionInfo { Host = "127.0.0.1", Port = 5432, Username = "u", Password = password, Database = "d" };

        Assert.Equal(expected, connectionInfo.GetPostgreSqlPasswordFileContent());
        Assert.StartsWith("postgresql://u@127.0.0.1:5432/d?passfile=%2Ftmp%2Fp%20w", connectionInfo.GetConnectionUri("/tmp/p w"));
    }

    public void Dispose()
    {
        container.Dispose();
        PostgreSqlServer.Execute("postgres", "DROP ROLE IF EXISTS dbmanagement_role", "DROP ROLE IF EXISTS dbmanagement_fallback_role", "DROP DATABASE IF EXISTS dbmanagement_job WITH (FORCE)");
        Directory.Delete(folder, true);
    }
}
