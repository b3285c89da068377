/*
 * Runs the component's startup as a hosted background service. It migrates the database, sets up
 * JSON logging and the server language, then registers and syncs the web pages. If stored AAM
 * settings exist, it starts the AAM connection listener, and in either case it starts the PribeVo
 * long-polling listener for the disconnected state. A failure at any step skips every later step,
 * and startup is not retried. On shutdown it stops resource metrics and flushes telemetry before
 * the base stop.
 */
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.Data.Database.Exceptions;
using Lannetor.Component.Core.Data.Database.Service;
using Lannetor.Component.Core.Language.Services;
using Lannetor.Component.Core.Metrics.Services;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.EventBridge.EventListener;
using Lannetor.Component.EventBridge.EventListener.Dto;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Shared;
using Microsoft.Extensions.Hosting;

namespace Lannetor.Component.Core;

public class AudioManagerProComponent : BackgroundService
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILanguageService _languageService;
    private readonly ITelemetryService _telemetryService;
    private readonly IResourceMetrics _resourceMetrics;
    private readonly ILogger<AudioManagerProComponent> _logger;

    public AudioManagerProComponent(IServiceProvider serviceProvider, ILanguageService languageService,
        ITelemetryService telemetryService, IResourceMetrics resourceMetrics, ILogger<AudioManagerProComponent> logger)
    {
        _serviceProvider = serviceProvider;
        _languageService = languageService;
        _telemetryService = telemetryService;
        _resourceMetrics = resourceMetrics;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken ct)
    {
        _logger.LogInformation("Starting TELVONEX Audio Manager Pro Component version: {version}", ComponentConfiguration.ComponentVersion);

        try
        {
            // The scope is disposed when the try block ends, so services resolved from it are only
            // used during startup.
            using var scopeProvider = _serviceProvider.CreateScope();
            // Migrate the database
            await scopeProvider.ServiceProvider.GetRequiredService<IMigrationService>().MigrateDatabaseToPostGreSql();

            // Initialize JsonWrapper with logger for JSON operation monitoring
            InitializeJsonWrapperLogger(scopeProvider);

            // Initialize language service
            await _languageService.ConfigureServerLanguageAsync(ct);

            await scopeProvider.ServiceProvider.GetRequiredService<IComponentWebPageService>().AddSettingsWebPageAsync(ct);

            // Sync web pages with PribeVo.
            await scopeProvider.ServiceProvider.GetRequiredService<IWebPageService>().SyncWebPagesAsync(ct);

            // Continue to listen if connection to AAM Pro is possible
            var aamSettingsService = scopeProvider.ServiceProvider.GetRequiredService<ISettingsService>();
            // StartAamEventListener checks the settings for null again, so this branch depends
            // only on the Try result.
            if (aamSettingsService.TryGetAamSettings(out var aamSettings))
            {
                await StartAamEventListener(scopeProvider, aamSettings, ct);
            }

            // The disconnected listener starts whether or not AAM settings exist, but only if no
            // earlier step threw.
            StartAcsListenerDisconnected(ct);

            _logger.LogInformation("TELVONEX Audio Manager Pro Component started.");
        }
        catch (DatabaseException dbException)
        {
            _logger.LogError("Could not migrate database. Reason: {Exception}", dbException);
        }
        catch (Exception e)
        {
            _logger.LogWarning("Could not create connection to TELVONEX Audio Manager Pro. Message: {Message}", e.Message);
        }
    }

    /// <summary>
    /// Exceptions are caught here so that a failed JsonWrapper setup is logged but does not stop
    /// the rest of startup.
    /// </summary>
    private void InitializeJsonWrapperLogger(IServiceScope scopeProvider)
    {
        try
        {
            var loggerFactory = scopeProvider.ServiceProvider.GetRequiredService<ILoggerFactory>();
            var jsonWrapperLogger = loggerFactory.CreateLogger("JsonWrapper");
            JsonWrapper.Initialize(jsonWrapperLogger);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to initialize JsonWrapper logger. JSON operations will proceed without logging.");
        }
    }

    private async Task StartAamEventListener(IServiceScope scopeProvider, AamSettingsDto? settings, CancellationToken ct)
    {
        if (settings != null)
        {
            //Connect to AAM if previous AAM connection is made
            var aamConnectionListener = scopeProvider.ServiceProvider.GetRequiredService<IAamConnectionListener>();
            // Awaited inside the caller's scope, so the listener comes from the scope that
            // ExecuteAsync later disposes.
            await aamConnectionListener.StartAsync(ct);
            return;
        }
        _logger.LogInformation("No existing TELVONEX Audio Manager Pro settings found.");
    }

    private void StartAcsListenerDisconnected(CancellationToken ct)
    {
        //Start listener for disconnected
        var acsEventListener = _serviceProvider.CreateScope().ServiceProvider.GetRequiredService<IAcsEventListener>();
        _logger.LogInformation(
            "Starting PribeVo Pro connection listener, configuration: Disconnected.");
        // The returned task is not awaited, so startup goes on and logs "started" while polling
        // continues until ct is cancelled.
        acsEventListener.StartLongPollingEventsAsync(SubscriptionList.DisconnectedEventSubscriptionList, ct);
    }

    /// <summary>
    /// Metrics are stopped and telemetry flushed before base.StopAsync, which cancels the token
    /// passed to ExecuteAsync.
    /// </summary>
    public override async Task StopAsync(CancellationToken cancellationToken)
    {
        await _resourceMetrics.StopAsync(cancellationToken);
        await _telemetryService.FlushAsync(cancellationToken);
        await base.StopAsync(cancellationToken);
    }
}
