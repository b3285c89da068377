/*
 * Fetches a user's permissions by posting their token to a remote endpoint, and keeps the parsed
 * result in a shared cache keyed per token, so repeat calls within a short window skip the
 * request. Parse errors are logged and recorded in telemetry, and ClearCache empties the cache on
 * demand.
 */
namespace Telvonex.Vehicle.Data.UserPermission;

using System.Threading.Tasks;
using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;

public class UserPermissionService : IUserPermissionService, ICache
{
    private readonly ITelvonexHttpClientFactory httpClientFactory;
    private readonly ILogger logger;

    private readonly ICacheService<Model.UserPermissions> cacheService;

    private readonly TelemetryData telemetryData;

    /// <summary>
    /// An entry is dropped after 5 seconds without a read, and after 30 seconds at most even if it
    /// keeps being read.
    /// </summary>
    private const int SlidingExpirationInSeconds = 5;
    private const int AbsoluteExpirationInSeconds = 30;

    public UserPermissionService(ITelvonexHttpClientFactory httpClientFactory, ILogger<UserPermissionService> logger, ICacheService<Model.UserPermissions> cacheService, TelemetryData telemetryData)
    {
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;

        this.cacheService = cacheService;
        this.telemetryData = telemetryData;
    }

    public async Task<Model.UserPermissions?> GetUserPermissionsAsync(string userToken, CancellationToken ct)
    {
        // This is built before the cache lookup and disposed only when the method returns, so the
        // request body stays alive through the awaited lookup that may send it.
        using var stringContent = this.httpClientFactory.GetStringContentData(new Model.UserPermissionRequest(userToken));

        // Each distinct token gets its own cache entry.
        var cacheKey = "UserPermissionGetUserPermissions-" + userToken;

        return await this.cacheService.GetOrCreateAsync(
            cacheKey,
            async () =>
            {
                var responseBody = await this.httpClientFactory.PostAsync(StringConstants.GetUserPermissionsUrl, stringContent, ct);

                // An empty or missing body yields null instead of being parsed.
                if (!string.IsNullOrEmpty(responseBody))
                {
                    return responseBody.FromJson<Model.UserPermissions>((json, e) =>
                    {
                        this.logger.LogError("{GetUserPermissionsAsyncName}-{Data}", nameof(this.GetUserPermissionsAsync), json);
                        this.telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
                    });
                }

                return null;
            },
            new MemoryCacheEntryOptions()
            {
                SlidingExpiration = TimeSpan.FromSeconds(SlidingExpirationInSeconds),
                AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(AbsoluteExpirationInSeconds)
            });
    }

    public void ClearCache()
    {
        this.cacheService.Clear();
    }
}
