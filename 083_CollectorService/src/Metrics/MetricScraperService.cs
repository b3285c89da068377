/*
 * Periodically scrapes Prometheus exposition text from a loopback metrics endpoint, parses it and
 * saves each result as a timestamped snapshot in the metrics repository. StartAsync sets up the
 * cancellation source, the HTTP client and the retry policy, then starts the polling loop in the
 * background and returns at once. StopAsync cancels that loop and waits briefly for it to end.
 * Each round of the loop waits one hour, fetches the text through the retry policy, parses it and
 * saves it. Errors are logged and sent to telemetry, and the loop keeps running.
 */
using CollectorService.AppConfiguration.Model;
using CollectorService.Common;
using CollectorService.Common.PollyPolicies;
using CollectorService.Metrics.Model.Parsing;
using CollectorService.Telemetry;
using CollectorService.Telemetry.Model;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Polly;
using Polly.Retry;

namespace CollectorService.Metrics;

internal class MetricScraperService : IMetricScraperService
{
    private const int MaxRetries = 10;

    private readonly AcsEnvironment acsEnvironment;
    private readonly IHttpClientFactory httpClientFactory;
    private readonly ILogger<MetricScraperService> logger;
    private readonly IMetricsDataRepository metricsDataRepository;
    private readonly IMetricsParser metricsParser;
    private readonly IPolicyFactory policyFactory;
    private readonly ITelemetryService telemetryService;
    private readonly TimeSpan scrapeMetricsInterval = TimeSpan.FromHours(1);
    /// <summary>
    /// Each guard lets its method do its work only on the call the guard reports as first; later
    /// calls just log and return.
    /// </summary>
    private readonly FirstCheckGuard singleStartGuard = new();
    private readonly FirstCheckGuard singleStopGuard = new();
    private HttpClient? httpClient;
    private AsyncRetryPolicy? retryPolicy;
    private CancellationTokenSource? scrapingCancellationSource;
    private Task? scrappingTask;

    public MetricScraperService(
        ILogger<MetricScraperService> logger,
        IOptions<AcsEnvironment> acsEnvironmentOptions,
        ITelemetryService telemetryService,
        IMetricsParser metricsParser,
        IMetricsDataRepository metricsDataRepository,
        IPolicyFactory policyFactory,
        IHttpClientFactory httpClientFactory)
    {
        this.logger = logger;
        this.acsEnvironment = acsEnvironmentOptions.Value;
        this.telemetryService = telemetryService;
        this.metricsParser = metricsParser;
        this.metricsDataRepository = metricsDataRepository;
        this.policyFactory = policyFactory;
        this.httpClientFactory = httpClientFactory;
    }

    public Task StartAsync()
    {
        if (!singleStartGuard.IsFirst)
        {
            logger.LogDebug("The service has already started.");
            return Task.CompletedTask;
        }

        logger.LogInformation("Starting service...");
        // All three fields must be set before the polling task starts, because the loop uses the
        // token and the client and reads retryPolicy with the null-forgiving operator.
        this.scrapingCancellationSource = new CancellationTokenSource();
        this.httpClient = CreateHttpClient();

        //Set a linear delay retry policy
        this.retryPolicy =
            policyFactory.CreateLinearDelayRetryPolicy<HttpRequestException>(logger, TimeSpan.FromMilliseconds(5),
                MaxRetries, nameof(GetMetricsDataAsync));

        // The task is stored rather than awaited, so StartAsync returns while polling continues;
        // StopAsync later waits on this task.
        scrappingTask = StartPollingForMetricDataAsync(scrapingCancellationSource);

        logger.LogInformation("Service started.");
        return Task.CompletedTask;
    }

    public async Task StopAsync()
    {
        if (!singleStopGuard.IsFirst)
        {
            logger.LogDebug("The service is already stopped.");
            return;
        }

        logger.LogInformation("Stopping service...");
        // Cancelling interrupts the hourly delay or an ongoing fetch, which ends the loop; the
        // wait for it is capped at two seconds before the source is disposed.
        scrapingCancellationSource?.Cancel();
        await scrappingTask!.WaitAsync(TimeSpan.FromSeconds(2));
        scrapingCancellationSource?.Dispose();
        logger.LogInformation("Service stopped.");
    }

    private HttpClient CreateHttpClient()
    {
        const int metricsPortOffsetFromBasePort = 45;

        var metricsPort = acsEnvironment.AcsPortNumberBase + metricsPortOffsetFromBasePort;
        var prometheusScrapingEndpoint = $"http://127.0.0.1:{metricsPort}";
        var client = httpClientFactory.CreateClient("HttpClientForMetrics");
        client.BaseAddress = new Uri(prometheusScrapingEndpoint);

        return client;
    }

    private async Task<string> GetMetricsDataAsync(CancellationToken ct)
    {
        // The polling loop treats this empty string like an empty response, so the round is
        // skipped with a warning.
        if (httpClient is null)
        {
            logger.LogError("The http client is not initialized");
            return string.Empty;
        }

        return await httpClient.GetStringAsync("metrics", ct);
    }

    private async Task StartPollingForMetricDataAsync(CancellationTokenSource cts)
    {
        try
        {
            while (!cts.Token.IsCancellationRequested)
            {
                try
                {
                    // The delay comes first, so the first scrape happens one full interval after
                    // start; a cancellation during the wait is caught below, and then the loop
                    // condition ends the loop.
                    await Task.Delay(scrapeMetricsInterval, cts.Token);
                    // This value is taken after the wait and before the fetch, so retries do not
                    // shift it; it is both the repository key and the snapshot time.
                    var timeStampUtc = DateTime.UtcNow;

                    logger.LogDebug("Getting metric data from the collector...");
                    var metricsData = await retryPolicy!.ExecuteAsync(async token =>
                    {
                        return await GetMetricsDataAsync(token);
                    }, cts.Token);

                    if (string.IsNullOrEmpty(metricsData))
                    {
                        logger.LogWarning("The metrics returned by the collector are empty.");
                        continue;
                    }

                    logger.LogDebug("Metric data received.");
                    // Keeps a fetch that finished just as cancellation was requested from being
                    // parsed and saved.
                    cts.Token.ThrowIfCancellationRequested();
                    logger.LogDebug("Parse metric data.");
                    var parsedMetrics = metricsParser.ParsePrometheusExpositionText(metricsData, timeStampUtc);
                    logger.LogDebug("Metric data parsed.");

                    logger.LogDebug("Save metric snapshot in memory");
                    metricsDataRepository.SaveSnapshot(timeStampUtc,
                        new MetricsSnapshot(timeStampUtc, parsedMetrics));
                }
                catch (OperationCanceledException)
                {
                    logger.LogDebug("Canceled polling metrics from the collector.");
                }
                catch (Exception ex)
                {
                    // Any other failure, such as an HttpRequestException still thrown after the
                    // retries or a duplicate timestamp in the repository, is recorded, and polling
                    // goes on to the next interval.
                    logger.LogError(ex, "Error while processing metric data.");
                    telemetryService.AddErrorToTelemetry(TelemetryCategory.CollectorMetrics, ex);
                }
            }
        }
        finally
        {
            // The client lives as long as the loop and is released once the loop exits.
            httpClient?.Dispose();
        }
    }
}
