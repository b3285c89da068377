using DatabaseManagement.Configuration;
using DatabaseManagement.RuntimeEnvironment;
using DbConsole.Telemetering;
using Telvonex.DependencyInjection;
using Telvonex.Telemetry;
using Xunit;

namespace DbConsole.Tests;

/// <summary>
/// DbConsole's verbs run through Program.RunAsync in the container DependencyInjection builds, with
/// the Windows-only pieces (registry telemetry context, service state) and the install layout
/// given here. One class, so the captured console output is never shared.
/// </summary>
public sealed class DbConsoleTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "dbconsole-" + Guid.NewGuid().ToString("N"));

    public DbConsoleTests()
    {
        Directory.CreateDirectory(folder);
    }

    private sealed class Surroundings(string folder, bool monitorRunning) :
        IDbConsoleLocationProvider, IPostgreSqlInstallationLocationProvider, IPostgreSqlDataLocationProvider, IDatabaseManagementApiState, ITelemetryContext
    {
        public string DbConsoleLogsPath => Path.Combine(folder, "Logs");
        public string ToolsLogPath => Path.Combine(folder, "Logs", "Tools");
        public string Log4NetConfigPath => folder;
        public string PostgreSqlInstallationPath => PostgreSqlServer.InstallationPath;
        public string PostgreSqlDataPath => Path.Combine(folder, "PostgreSQL");
        public bool IsAvailable() => monitorRunning;
        public string InstrumentationKey => "test";
        public string UserId => "test";
        public string SessionId => "test";
        public string UserAgent => "test";
        public string ProductVersion => "test";
        public string OperatingSystem => "test";
        public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();
        public bool MessageLimiterActive => false;
        public int MessageLimiterMaxMessages => 0;
        public TimeSpan MessageLimiterOvertimeSpan => TimeSpan.Zero;
        public IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor() => null;
    }

    private async Task<string> RunAsync(string command, params string[] options) => await RunAsync(false, command, options);

    private async Task<string> RunAsync(bool monitorRunning, string command, params string[] options)
    {
        Execution.Initialize();
        var surroundings = new Surroundings(folder, monitorRunning);
        var builder = new ContainerBuilder();
        builder.ExcludedTypes(typeof(Telvonex.Core.Threading.IProgress<>));
        builder.RegisterAllTypesInAssemblies("Telvonex.Core", "Telvonex.Telemetry", "DatabaseManagement", "DbConsole");
        builder.Register<Telemetry>();
        builder.Register<PostgreSqlToolLogger>();
        builder.RegisterAsSingleInstance<IDbConsoleLocationProvider>(surroundings);
        builder.RegisterAsSingleInstance<IPostgreSqlInstallationLocationProvider>(surroundings);
        builder.RegisterAsSingleInstance<IPostgreSqlDataLocationProvider>(surroundings);
        builder.RegisterAsSingleInstance<IDatabaseManagementApiState>(surroundings);
        builder.RegisterAsSingleInstance<ITelemetryContext>(surroundings);
        await using var container = builder.Build();

        var output = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            var connection = command is "backup" or "restore"
                ? new[] { "--host", PostgreSqlServer.Host, "--port", PostgreSqlServer.Port.ToString(), "--username", PostgreSqlServer.Username, "--password", PostgreSqlServer.Password, "--no-prompt" }
                : [];
            await container.Resolve<IProgram>().RunAsync([command, .. connection, .. options]);
        }
        finally
        {
            System.Console.SetOut(console);
        }

        return output.ToString();
    }

    private static void CreateFilledDatabase(string database)
    {
        PostgreSqlServer.Execute("postgres", $"DROP DATABASE IF EXISTS {database} WITH (FORCE)", $"CREATE DATABASE {database}");
        PostgreSqlServer.Execute(database,
            "CREATE TABLE cameras (id integer PRIMARY KEY, name text)",
            "INSERT INTO cameras VALUES (1, 'Entrance'), (2, 'Parking'), (3, 'Lobby')");
    }

    [Fact]
    public async Task Backup_of_cluster_and_database_restored_from_its_folder_brings_role_and_rows_back()
    {
        CreateFilledDatabase("dbconsole_job");
        PostgreSqlServer.Execute("postgres", "DROP ROLE IF EXISTS dbconsole_role", "CREATE ROLE dbconsole_role LOGIN");

        var backupOutput = await RunAsync("backup", "--cluster", "--database", "dbconsole_job", "--output-directory", folder);
        Assert.Contains("Cluster backup completed (", backupOutput);
        Assert.Contains("Database backup completed.", backupOutput);
        var backupFolder = Directory.GetDirectories(folder).Single(path => Path.GetFileName(path).Length == 17);
        Assert.DoesNotContain("CREATE ROLE postgres", File.ReadAllText(Directory.GetFiles(backupFolder, "*.dbcbackup").Single()));

        PostgreSqlServer.Execute("postgres", "DROP DATABASE dbconsole_job WITH (FORCE)", "DROP ROLE dbconsole_role");
        var restoreOutput = await RunAsync("restore", "--all-from-archive", backupFolder);

        Assert.True(restoreOutput.Contains("Cluster restore completed."), restoreOutput);
        Assert.Contains("Database restore completed.", restoreOutput);
        Assert.Equal(3L, PostgreSqlServer.Scalar("dbconsole_job", "SELECT count(*) FROM cameras"));
        Assert.Equal(true, PostgreSqlServer.Scalar("postgres", "SELECT EXISTS(SELECT 1 FROM pg_roles WHERE rolname = 'dbconsole_role')"));
    }

    [Fact]
    public async Task Restore_onto_an_existing_database_fails_unless_overwrite_is_allowed()
    {
        CreateFilledDatabase("dbconsole_overwrite");
        await RunAsync("backup", "--database", "dbconsole_overwrite", "--output-directory", folder);
        var backupFile = Directory.GetFiles(folder, "dbconsole_overwrite_*.dbbackup", SearchOption.AllDirectories).Single();
        PostgreSqlServer.Execute("dbconsole_overwrite", "INSERT INTO cameras VALUES (4, 'Roof')");

        Assert.Contains("FAILURE: Database restore failed. Database already exists.", await RunAsync("restore", "--backup-file", backupFile));
        Assert.Equal(4L, PostgreSqlServer.Scalar("dbconsole_overwrite", "SELECT count(*) FROM cameras"));

        Assert.Contains("Database restore completed. Database overwritten.", await RunAsync("restore", "--backup-file", backupFile, "--allow-database-overwrite"));
        Assert.Equal(3L, PostgreSqlServer.Scalar("dbconsole_overwrite", "SELECT count(*) FROM cameras"));
    }

    [Fact]
    public async Task Unknown_database_and_unreachable_host_end_in_an_error_line_without_a_backup_or_telemetry()
    {
        var missing = await RunAsync("backup", "--database", "dbconsole_missing", "--output-directory", folder);
        Assert.Contains("ERROR: Database does not exist: 'dbconsole_missing'", missing);
        Assert.Empty(Directory.GetDirectories(folder));

        var outbox = Path.Combine(folder, "telemetry");
        Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", outbox);
        try
        {
            var unreachable = await RunAsync("backup", "--database", "postgres", "--host", "no-such-host.invalid");
            Assert.Contains("ERROR: Could not connect to database service:", unreachable);
        }
        finally
        {
            Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", null);
        }

        // neither the parameters nor the error reach the telemetry outbox
        Assert.False(Directory.Exists(outbox));
    }

    [Fact]
    public async Task A_running_monitor_stops_the_run_after_connecting()
    {
        var output = await RunAsync(true, "backup", "--database", "postgres", "--output-directory", folder);

        Assert.Contains("ERROR: DbConsole cannot operate while Lumivex Monitor is running.", output);
        Assert.Empty(Directory.GetDirectories(folder));
    }

    [Theory]
    [InlineData("Must specify to backup either all or cluster and/or specific databases.", "backup")]
    [InlineData("Cannot specify to backup all when cluster or specific databases are specified.", "backup", "--all", "--cluster")]
    [InlineData("Argument '--backup-file' is missing value.", "restore", "--backup-file")]
    [InlineData("One or more of the specified backup files are not a cluster or database backup file.", "restore", "--backup-file", "notes.txt")]
    [InlineData("Invalid command 'frobnicate'.", "frobnicate")]
    public async Task Command_line_mistakes_print_the_reason_and_the_usage(string reason, string command, params string[] options)
    {
        var output = await RunAsync(command, options);

        Assert.StartsWith(reason, output);
        Assert.Contains("DbConsole", output);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }
}
