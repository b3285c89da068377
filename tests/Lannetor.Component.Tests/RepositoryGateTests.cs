using Lannetor.Component.Core.Data;
using Lannetor.Component.Core.Data.AudioSessions.Repository;
using Lannetor.Component.Core.Data.Settings.Repository;
using Lannetor.Component.Core.Data.UserPermissions.Repository;
using Lannetor.Component.Core.Data.WebPages.Repository;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Lannetor.Component.Tests;

/// <summary>
/// Each repository serializes its calls through one static gate. A query that fails (here: no
/// database listens on the port) must give the gate back, so the next call fails the same way
/// instead of waiting forever.
/// </summary>
public class RepositoryGateTests
{
    private static readonly TelemetryService Telemetry = new(NullLogger<TelemetryService>.Instance, new TelemetryAggregationService());

    /// <summary>The component's context, pointed at a port where no database listens.</summary>
    private sealed class UnreachableDatabaseContext : ComponentDatabaseContext
    {
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) =>
            optionsBuilder.UseNpgsql("Host=127.0.0.1;Port=1;Database=component;Username=postgres;Password=postgres;Timeout=5");
    }

    /// <summary>Calls twice; the second call must fail too, not hang on the gate the first one took.</summary>
    private static async Task BothCallsFail(Func<Task> call)
    {
        await Assert.ThrowsAnyAsync<Exception>(call);
        var second = Task.Run(call);
        var finished = await Task.WhenAny(second, Task.Delay(TimeSpan.FromSeconds(20)));
        Assert.True(finished == second, "The second call still waits for the gate the failed first call held.");
        await Assert.ThrowsAnyAsync<Exception>(() => second);
    }

    [Fact]
    public async Task Repositories_UnreachableDatabase_ReleaseTheirGateForTheNextCall()
    {
        var audioSessions = new AudioSessionRepository(new UnreachableDatabaseContext(), NullLogger<AudioSessionRepository>.Instance, Telemetry);
        var settings = new AamSettingsRepository(new UnreachableDatabaseContext(), null!, NullLogger<AamSettingsRepository>.Instance, Telemetry);
        var userPermissions = new UserPermissionRepository(new UnreachableDatabaseContext(), NullLogger<UserPermissionRepository>.Instance, Telemetry);
        var webPages = new WebPageRepository(new UnreachableDatabaseContext(), NullLogger<WebPageRepository>.Instance, Telemetry);

        await BothCallsFail(() => audioSessions.GetAllAsync());
        await BothCallsFail(() => Task.Run(() => settings.GetAamSettings()));
        await BothCallsFail(() => Task.Run(() => userPermissions.GetAllUserPermissions()));
        await BothCallsFail(() => Task.Run(() => webPages.GetWebPage("Map")));
        await BothCallsFail(() => Task.Run(() => webPages.GetWebPageById("1")));
    }
}
