/*
 * Runs hourly maintenance for as long as the host runs. Each pass syncs device license plate lists
 * through a scoped IGroupService and deletes expired license plate image directories through
 * ILicensePlateImageService. Each task keeps its own last-run date and runs only when today's date
 * is later than that date, so each succeeds at most once per calendar day. A date advances only
 * when its task completes, so a failed task is retried on the next hourly pass. Task failures are
 * logged and queued in TelemetryData, while failures elsewhere in the loop are also sent as
 * telemetry at once.
 */
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.Group;
using Telvonex.Vehicle.Data.Service.LicensePlate;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vehicle.Data.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data.Service.BackgroundServices
{
    public class DatabaseSyncBackgroundService : BackgroundService
    {
        private readonly IServiceProvider serviceProvider;
        private readonly Microsoft.Extensions.Logging.ILogger logger;
        private readonly ITelemetryService telemetryService;
        private readonly TelemetryData telemetryData;
        /// <summary>
        /// The interval is fixed at one hour, so a new day's work starts within about an hour after
        /// midnight.
        /// </summary>
        private readonly TimeSpan delayTime;
        private readonly ILicensePlateImageService licensePlateImageService;
        private readonly Configuration configuration;
        private DateTime lastLicensePlateListsSync = DateTime.Now.AddDays(-1).Date; // Force sync right away when the program is started.
        private DateTime lastCleanupOfLicensePlateImages = DateTime.Now.AddDays(-1).Date; // Force cleanup right away when the program is started.

        public DatabaseSyncBackgroundService(IServiceProvider serviceProvider, Microsoft.Extensions.Logging.ILogger<DatabaseSyncBackgroundService> logger, ITelemetryService telemetryService, TelemetryData telemetryData, ILicensePlateImageService licensePlateImageService, Configuration configuration)
        {
            this.serviceProvider = serviceProvider;
            this.logger = logger;
            this.telemetryService = telemetryService;
            this.telemetryData = telemetryData;
            this.licensePlateImageService = licensePlateImageService;
            this.configuration = configuration;
            delayTime = TimeSpan.FromHours(1);
        }

        protected override async Task ExecuteAsync(CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    var currentDate = DateTime.Now.Date;
                    // Both sides are midnight-truncated dates, so a task that ran today is skipped
                    // until the date rolls over. For example, after a success at 10:00 the 11:00
                    // pass compares equal dates and skips.
                    if (currentDate > lastLicensePlateListsSync)
                    {
                        logger.LogInformation("SyncLicensePlateListsAsync started");
                        await SyncLicensePlateListsAsync(currentDate, ct);
                    }

                    if (currentDate > lastCleanupOfLicensePlateImages)
                    {
                        logger.LogInformation("CleanUpLicensePlateImagesAsync started");
                        await CleanUpLicensePlateImagesAsync(currentDate, ct);
                    }

                    await Task.Delay(delayTime, ct);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation, including cancellation during Task.Delay, lands here, and the
                    // while condition then ends the loop.
                    logger.LogInformation("Operation canceled in DatabaseSyncBackgroundService");
                }
                catch (Exception e)
                {
                    logger.LogError(e, "DatabaseSyncBackgroundService while loop failed.");
                    // Unexpected failures are tagged as critical and sent immediately, unlike task
                    // failures, which are only queued in TelemetryData.
                    telemetryData.AddOrUpdateTelemetryErrors(StringConstants.CriticalExceptionTag + e.Message, e.StackTrace);
                    await telemetryService.SendTelemetryEventsAndExceptionsAsync(ct);
                }
            }
        }

        private async Task SyncLicensePlateListsAsync(DateTime currentDate, CancellationToken ct)
        {
            try
            {
                // Resolves IGroupService from a new async scope that is disposed when the method
                // returns, so scoped dependencies live only for this run.
                await using var scope = serviceProvider.CreateAsyncScope();
                var groupService = scope.ServiceProvider.GetService<IGroupService>();
                await groupService.SyncLicensePlateDevicesAsync(ct);
                // This is set only after a successful sync; on an exception the old date stays and
                // the next hourly pass tries again.
                lastLicensePlateListsSync = currentDate;
            }
            catch (Exception e)
            {
                logger.LogWarning(e, "Failed to sync devices license plate lists with lists in the groups");
                telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
            }
        }

        private async Task CleanUpLicensePlateImagesAsync(DateTime currentDate, CancellationToken ct)
        {
            try
            {
                await licensePlateImageService.CleanUpLicensePlateImageDirectoriesAsync(currentDate, ct);
                // Like the sync date, this advances only on success.
                lastCleanupOfLicensePlateImages = currentDate;
            }
            catch (Exception e)
            {
                logger.LogWarning(e, "Failed to clean up license plate image directories");
                telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
            }
        }
    }
}
