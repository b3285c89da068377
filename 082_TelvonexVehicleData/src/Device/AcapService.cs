/*
 * Looks up one installed ACAP for a device. The application enum is first mapped to an ACAP name,
 * and that name plus the device id form a cache key. On a cache miss, the code fetches the
 * device's installed-ACAP list through a proxy GET, parses it as XML and keeps the entry whose
 * name matches. ClearCache hands clearing off to the same cache service.
 */
using System.Linq;
using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Communication.Model;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using log4net;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data.Device;
public class AcapService : IAcapService, ICache
{
    private readonly TelemetryData telemetryData;
    private readonly ITelvonexHttpClientFactory httpClientFactory;
    private readonly ILogger logger;
    private readonly ICacheService<Model.Acap> cacheService;
    private readonly MemoryCacheEntryOptions cacheEntryOptions;
    private const string CacheKeyAcapService = "AcapService";

    public AcapService(TelemetryData telemetryData, ITelvonexHttpClientFactory httpClientFactory, ILogger<AcapService> logger, ICacheService<Model.Acap> cacheService)
    {
        this.telemetryData = telemetryData;
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;
        this.cacheService = cacheService;
        // The expiry options are built once from two-minute and thirty-minute spans, and every
        // entry this service stores reuses them.
        cacheEntryOptions = CacheHelper.GetCacheEntryOptions(TimeSpan.FromMinutes(2), TimeSpan.FromMinutes(30));
    }

    public async Task<Model.Acap?> GetDeviceAcapInformationAsync(string deviceId, AcapApplication acapApplication, CancellationToken ct)
    {
        // An enum value with no mapped name yields an empty string. The method then logs a warning
        // and returns null without touching the cache or the network.
        var acapName = GetAcapName(acapApplication);
        if (string.IsNullOrEmpty(acapName))
        {
            logger.LogWarning("Acap name is missing.");
            return null;
        }

        // The key holds both the ACAP name and the device id, so each pair is cached separately,
        // for example "AcapService-GetDeviceAcapInformationAsync-{name}-{deviceId}".
        var cacheKey = $"{CacheKeyAcapService}-{nameof(GetDeviceAcapInformationAsync)}-{acapName}-{deviceId}";
        var result = await cacheService.GetOrCreateAsync(cacheKey, async () =>
        {
            // This factory runs only when the cache service does not already return a value for
            // the key.
            string? responseString = await httpClientFactory.SendProxyRequestAsync(StringConstants.InstalledAcapsUrl, RequestMethod.Get, deviceId, ct);
            // If parsing fails, the callback logs the message and records the exception in
            // telemetry. A null parse result flows through ?. so the lookup yields null.
            return responseString!.FromXml<AcapsDto>(
                                    (s, e) => {
                                        logger.LogError("GetDeviceAcapInformationAsync-" + s);
                                        telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
                                    })
                                ?.Acaps
                                .FirstOrDefault(a => a.Name == acapName);
        }, cacheEntryOptions);

        return result;
    }

    public void ClearCache()
    {
        cacheService.Clear();
    }

    /// <summary>
    /// Only LicensePlate has a name; every other value falls to the empty string that the caller
    /// rejects.
    /// </summary>
    private string GetAcapName(AcapApplication acapApplication)
    {
        return acapApplication switch
        {
            AcapApplication.LicensePlate => StringConstants.LicensePlateAcapName,
            _ => string.Empty
        };
    }
}
