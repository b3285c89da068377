// Stand-in for the OpenTelemetry collector process: serves its own process metrics in the Prometheus
// exposition format on http://127.0.0.1:<port>/metrics, as the collector's telemetry endpoint does
// (uptime and memory of this process, and how often the endpoint was scraped).
using System.Diagnostics;
using System.Globalization;
using System.Net;

namespace OtelCollectorStandIn;

public sealed class CollectorMetrics : IAsyncDisposable
{
    private readonly WebApplication app;
    private readonly Stopwatch uptime = Stopwatch.StartNew();
    private long scrapes;

    private CollectorMetrics(WebApplication app)
    {
        this.app = app;
    }

    public long Scrapes => Interlocked.Read(ref scrapes);

    public static async Task<CollectorMetrics> StartAsync(int port)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        var collector = new CollectorMetrics(app);
        app.MapGet("/metrics", () => Results.Text(collector.Exposition(), "text/plain; version=0.0.4"));
        await app.StartAsync();
        return collector;
    }

    public ValueTask DisposeAsync() => app.DisposeAsync();

    private string Exposition()
    {
        var scrape = Interlocked.Increment(ref scrapes);
        var instance = "service_instance_id=\"" + Environment.ProcessId + "\"";
        return string.Create(CultureInfo.InvariantCulture,
            $$"""
            # HELP otelcol_process_uptime Uptime of the process
            # TYPE otelcol_process_uptime counter
            otelcol_process_uptime{{{instance}}} {{uptime.Elapsed.TotalSeconds}}
            # HELP otelcol_process_memory_rss Total physical memory (resident set size)
            # TYPE otelcol_process_memory_rss gauge
            otelcol_process_memory_rss{{{instance}}} {{Environment.WorkingSet}}
            # HELP otelcol_process_scrapes_total Times the metrics endpoint was read
            # TYPE otelcol_process_scrapes_total counter
            otelcol_process_scrapes_total{{{instance}}} {{scrape}}

            """);
    }
}
