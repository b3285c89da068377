using System.Text.Json;
using Xunit;

namespace Telvonex.Telemetry.Tests;

public class TelemetryInstanceTests : IDisposable
{
    private readonly string outbox = Path.Combine(Path.GetTempPath(), "telvonex-telemetry-tests-" + Guid.NewGuid().ToString("N"));

    public TelemetryInstanceTests() => Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", outbox);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", null);
        if (Directory.Exists(outbox)) Directory.Delete(outbox, true);
    }

    [Fact]
    public async Task Flush_WritesTheEventsOfANewInstanceStampedWithTheContext_NotThoseWhileDisabled()
    {
        // 082, 083 and 086 create the instance and never call Enable: a new instance passes items on.
        var instance = new TelemetryInstance(new Context(max: 150));
        instance.Event("Config", "Connected", new Dictionary<string, string> { ["AamSiteId"] = "site-1" });
        Assert.True(await instance.FlushAsync(CancellationToken.None));
        instance.Disable();
        instance.Event("Config", "ignored while disabled");
        await instance.FlushAsync(CancellationToken.None);

        var items = File.ReadAllLines(instance.OutboxPath).Select(line => JsonSerializer.Deserialize<TelemetryItem>(line)!).ToList();
        var item = Assert.Single(items);
        Assert.Equal("Connected", item.Name);
        Assert.Equal("site-1", item.Properties["AamSiteId"]);
        Assert.Equal("user-1", item.Properties["UserId"]);
        Assert.Equal("4.2", item.Properties["ProductVersion"]);
    }

    [Fact]
    public async Task Limiter_DropsMessagesOverTheMaximumInTheSpan()
    {
        var instance = new TelemetryInstance(new Context(max: 2));
        instance.Enable();
        for (var i = 0; i < 5; i++) instance.Exception("Ops", new InvalidOperationException("boom " + i), isFatal: false);

        await instance.FlushAsync(CancellationToken.None);

        Assert.Equal(2, File.ReadAllLines(instance.OutboxPath).Length);
    }

    [Fact]
    public void EnableAndDisable_WithTheOptFlags_FollowTheConsent()
    {
        // 084 turns a new instance off without consent (Disable(onlyIfEnabledByOptIn)) and on with it.
        var instance = new TelemetryInstance(new Context(max: 150));
        instance.Disable(onlyIfEnabledByOptIn: true);
        Assert.False(instance.IsEnabled);
        instance.Enable(onlyIfDisabledByOptOut: true);
        Assert.True(instance.IsEnabled);
    }

    private sealed class Context(int max) : ITelemetryContext
    {
        public string InstrumentationKey => "test-key";
        public string UserId => "user-1";
        public string SessionId => "session-1";
        public string UserAgent => "tests";
        public string ProductVersion => "4.2";
        public string OperatingSystem => "Linux";
        public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();
        public bool MessageLimiterActive => true;
        public int MessageLimiterMaxMessages => max;
        public TimeSpan MessageLimiterOvertimeSpan => TimeSpan.FromMinutes(1);
        public IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor() => null!;
    }
}
