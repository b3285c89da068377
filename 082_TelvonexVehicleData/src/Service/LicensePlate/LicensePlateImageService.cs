/*
 * Stores license plate images on disk and serves them back. Saving decodes a base64 image into a
 * directory named after the occurrence date under LicensePlateImagesPath and names the file with a
 * fresh GUID plus .jpg. It then returns an API URI built from the same date string and GUID.
 * Reading rebuilds that path from the GUID and date and caches the bytes in memory. Cleanup parses
 * each directory name back into a date and deletes those older than the retention period from the
 * external data settings. So ImageDirectoryDateFormat must stay the same for writing, reading and
 * cleanup.
 */
using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.ExternalData;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vehicle.Data.Service.LicensePlate
{
    public class LicensePlateImageService : ILicensePlateImageService
    {
        private readonly Microsoft.Extensions.Logging.ILogger logger;
        private readonly TelemetryData telemetryData;
        private readonly ICacheService<byte[]> cacheService;
        private readonly IExternalDataService externalDataService;
        private readonly IFileService fileService;
        /// <summary>
        /// These entry options are shared by every cached image read, with the two durations passed
        /// to CacheHelper as given.
        /// </summary>
        private readonly Microsoft.Extensions.Caching.Memory.MemoryCacheEntryOptions cacheEntryOptions = CacheHelper.GetCacheEntryOptions(TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(30));

        public LicensePlateImageService(Microsoft.Extensions.Logging.ILogger<LicensePlateImageService> logger, TelemetryData telemetryData, ICacheService<byte[]> cacheService, IExternalDataService externalDataService, IFileService fileService)
        {
            this.logger = logger;
            this.telemetryData = telemetryData;
            this.cacheService = cacheService;
            this.externalDataService = externalDataService;
            this.fileService = fileService;
        }

        public async Task<Uri?> TrySaveLicensePlateImageAsync(string encodedImage, DateTime occurrenceTime, CancellationToken ct)
        {
            // Empty input returns null before any directory is created.
            if (string.IsNullOrEmpty(encodedImage))
            {
                logger.LogInformation($"TrySaveLicensePlateImageAsync failed to save image. Base64 encoded image string is null or empty: {encodedImage}.");
                return null;
            }

            try
            {
                string occurrenceDateString = occurrenceTime.ToString(StringConstants.ImageDirectoryDateFormat);
                var path = Path.Combine(StringConstants.LicensePlateImagesPath, occurrenceDateString);

                // TryCreateDirectory returns the directory whose FullName anchors the file path
                // below; if it fails, the method returns null without writing anything.
                if (!fileService.TryCreateDirectory(path, out var dir))
                {
                    logger.LogWarning($"TrySaveLicensePlateImageAsync failed to create directory: {path}.");
                    return null;
                }

                string? imageId = null;
                string imageFilePath = null;
                bool isNewIdFound = false;

                // Draws GUIDs until the file name is unused in the date directory, so an existing
                // image is never overwritten; one draw is normally enough.
                while (!isNewIdFound)
                {
                    imageId = Guid.NewGuid().ToString();
                    imageFilePath = Path.Combine(dir.FullName, imageId + ".jpg");
                    if (!File.Exists(imageFilePath))
                        isNewIdFound = true;
                }

                // Malformed base64 throws FormatException here, after the directory exists but
                // before any file is written, and the catch returns null.
                var byteArray = Convert.FromBase64String(encodedImage);
                await fileService.WriteAllBytesAsync(imageFilePath, byteArray, ct);

                // The URI is returned only when the file is present after writing; otherwise the
                // caller gets null, as for any other failure.
                return fileService.Exists(imageFilePath) ? GetLicensePlateImageApiUri(imageId, occurrenceDateString) : null;
            }
            catch (Exception e)
            {
                logger.LogError(e, "TrySaveLicensePlateImageAsync failed to save image.");
                telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
                return null;
            }
        }

        public async Task<byte[]?> TryGetLicensePlateImageAsync(Guid imageId, DateTime occurrenceDate, CancellationToken ct)
        {
            string occurrenceDateString;
            try
            {
                occurrenceDateString = occurrenceDate.ToString(StringConstants.ImageDirectoryDateFormat);
                // The key combines the method name, image id and date string, so the same GUID
                // under two dates gets separate cache entries.
                string key = $"{nameof(TryGetLicensePlateImageAsync)}-{imageId}-{occurrenceDateString}";

                byte[] licensePlateImage = await cacheService.GetOrCreateAsync(key, async () =>
                {
                    var filePath = Path.Combine(StringConstants.LicensePlateImagesPath, occurrenceDateString, $"{imageId}.jpg");

                    // A missing file makes the factory return null, and the caller then receives
                    // null, just as on an exception.
                    if (File.Exists(filePath))
                    {
                        return await File.ReadAllBytesAsync(filePath, ct);
                    }

                    return null;
                }, cacheEntryOptions);
                return licensePlateImage;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"TryGetLicensePlateImageAsync failed to get image.");
                telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
                return null;
            }
        }

        public async Task CleanUpLicensePlateImageDirectoriesAsync(DateTime currentDate, CancellationToken ct)
        {
            // If there is no image root or no subdirectories, the method returns without
            // contacting the external data service.
            if (!fileService.TryGetSubdirectories(StringConstants.LicensePlateImagesPath, out var licensePlateImageDirectories)) return;

            var externalDataSettings = await externalDataService.GetExternalDataSettingsAsync(ct);
            // Without settings the retention time is unknown, so nothing is deleted. The method
            // still completes normally, so DatabaseSyncBackgroundService records the day's cleanup
            // as done.
            if (externalDataSettings == null)
            {
                logger.LogWarning("CleanUpLicensePlateImageDirectoriesAsync failed to get external data retention time from ACS.");
                return;
            }

            foreach (var directoryPath in licensePlateImageDirectories)
            {
                if (LicensePlateImageDirectoryShouldBeCleanedUp(directoryPath, currentDate, externalDataSettings.RetentionTimeInDays))
                {
                    // Deletes recursively; a failed delete produces no log line in this method,
                    // and the directory stays until a later cleanup.
                    if (fileService.TryDeleteDirectory(directoryPath, true))
                        logger.LogInformation($"CleanUpLicensePlateImageDirectoriesAsync deleted directory: {directoryPath}");
                }
            }
        }

        private bool LicensePlateImageDirectoryShouldBeCleanedUp(string directoryPath, DateTime currentDate, int retentionTimeInDays)
        {
            try
            {
                var directoryDateString = directoryPath.Split(Path.DirectorySeparatorChar).Last();
                var directoryDate = DateTime.ParseExact(directoryDateString, StringConstants.ImageDirectoryDateFormat, System.Globalization.CultureInfo.InvariantCulture);
                // The comparison is strict: with 30 days of retention, a directory dated exactly
                // 30 days before currentDate is kept and one dated 31 days before is deleted.
                return directoryDate < currentDate.AddDays(-retentionTimeInDays);
            }
            catch (Exception e)
            {
                // Directory names that do not parse with the date format are logged as a warning
                // and kept.
                logger.LogWarning(e, $"LicensePlateImageDirectoryShouldBeCleanedUp failed to parse date from path: {directoryPath}");
                telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
                return false;
            }
        }

        private static Uri GetLicensePlateImageApiUri(string imageId, string occurrenceDateString)
        {
            // The URI carries no .jpg extension; its date and GUID segments match the parameters
            // of TryGetLicensePlateImageAsync.
            return new Uri(Path.Combine(StringConstants.LicensePlateImageBaseUrl, occurrenceDateString, imageId));
        }
    }
}
