/*
 * Wraps the ACS facade endpoints on the local machine. Each public method builds a relative path
 * and query, sends it through IAcsApiHttpClient to the loopback address on the derived API port,
 * and deserializes the JSON body with TryParse. No method throws for a failed call; failure gives
 * IsOk false with a fallback value (a default Guid, an empty list, or a DTO from its parameterless
 * constructor). Events are read by obtaining a session id first and then passing it to
 * GetLongPollingEventsAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using CollectorService.AppConfiguration.Model;
using CollectorService.Communication.AcsCommunication.AcsApi;
using CollectorService.Communication.AcsCommunication.AcsApi.Model;
using CollectorService.Communication.AcsCommunication.Model;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CollectorService.Communication.AcsCommunication;

public class AcsCommunicationService : IAcsCommunicationService
{
    /// <summary>
    /// All requests go to the local machine over IPv4 loopback, so no brackets are added to the
    /// URL.
    /// </summary>
    private static readonly IPAddress ServerIpAddress = IPAddress.Loopback;

    private readonly ILogger logger;
    private readonly IAcsApiHttpClient acsApiHttpClient;

    public AcsCommunicationService(IOptions<AcsEnvironment> acsEnvironment, ILogger<AcsCommunicationService> logger, IAcsApiHttpClient acsApiHttpClient)
    {
        this.logger = logger;
        this.acsApiHttpClient = acsApiHttpClient;

        // Lazy defers reading the options until the first request. For example, a port base of
        // 8000 gives API port 8004.
        this.ServerApiPort = new Lazy<int>(() => acsEnvironment.Value.AcsPortNumberBase + 4);
    }

    internal Lazy<int> ServerApiPort { get; }

    public async Task<ApiResponse<Guid>> GetEventSubscriptionSessionIdAsync(ICollection<string> namesOfEventsToSubscribeTo, CancellationToken ct)
    {
        // Stays empty when no names are given, so the request carries no subscriptions parameter.
        string query = string.Empty;

        // Here is an example of how the query url looks like if we want to subscribe to Config.Changed and Jobs.Scheduler.Started events
        // The user input is url encoded as well so characters like '<' becomes '%3c'
        // https://localhost/Acs/Api/EventSubscriptionFacade/GetEventsSession?subscriptions=["Config.Changed"%2C"Jobs.Scheduler.Started"]
        if (namesOfEventsToSubscribeTo.Any())
        {
            // Each name is URL-encoded on its own and wrapped in double quotes, while the quotes,
            // commas and brackets are added unencoded. For example, names A and B give
            // ?subscriptions=["A","B"].
            string urlEncodedEventsToSubscribeTo = string.Join(',', namesOfEventsToSubscribeTo.Select(name => $"\"{HttpUtility.UrlEncode(name)}\""));
            query = $"?subscriptions=[{urlEncodedEventsToSubscribeTo}]";
        }

        logger.LogDebug("Sending request for an event subscription session id.");
        var responseString = await acsApiHttpClient.SendRequestAsync(ServerIpAddress, this.ServerApiPort.Value, AcsFacadeUrl.EventsSession + query, RequestMethod.Get, ct);
        // A null string means the HTTP call failed. The null check on the DTO covers a body that
        // is the JSON literal null, which TryParse reports as success.
        if (null == responseString || !this.TryParse<EventSessionDto>(responseString, out EventSessionDto responseDto) || responseDto is null)
        {
            logger.LogWarning("Failed to retrieve event subscription session id.");
            return new ApiResponse<Guid>(default, false);
        }

        logger.LogDebug("Received event subscription session id {SessionId}.", responseDto.SessionId);
        return new ApiResponse<Guid>(responseDto.SessionId, true);
    }

    public async Task<ApiResponse<IList<EventDto>>> GetLongPollingEventsAsync(Guid sessionId, TimeSpan timeout, CancellationToken ct)
    {
        // The Guid is written in its default hyphenated form inside single quotes, and the timeout
        // is truncated to whole milliseconds. For example, 60 seconds gives timeoutInMs=60000.
        string query = $"?sessionId='{sessionId}'&timeoutInMs={(int)timeout.TotalMilliseconds}";

        // Note: this isn't a standard HTTP get request as RequestMethod would imply. This is a long polling request. Server won't return immediately. Instead it will wait
        // for any event(s) or until the timeout is reached. So attaching some request parameters is necessary.
        // Eg: https://192.168.157.213/Acs/Api/EventSubscriptionFacade/GetEvents?sessionId='871d35de1b9c4e319070879a82fa0750'&timeoutInMs=60000
        logger.LogDebug("Sending long polling request to get events for session id {SessionId}.", sessionId);
        // This call disables the client-side timeout, so the wait ends on the server's timeout, a
        // response, or ct.
        var responseString = await acsApiHttpClient.LongPollingGetAsync(ServerIpAddress, this.ServerApiPort.Value, AcsFacadeUrl.Events + query, ct);
        // response can be empty if the request timeout is reached, contains no data. Return early
        if (string.IsNullOrEmpty(responseString) || !this.TryParse<List<EventDto>>(responseString, out var responseDto) || responseDto is null)
        {
            logger.LogWarning("Failed to retrieve long polling events.");
            // The empty array keeps ResponseData non-null for callers that iterate it, even when
            // IsOk is false.
            return new ApiResponse<IList<EventDto>>(Array.Empty<EventDto>(), false);
        }

        logger.LogDebug("Received {NumberOfEvents} events for session id {SessionId}", responseDto.Count, sessionId);
        return new ApiResponse<IList<EventDto>>(responseDto, true);
    }

    public async Task<ApiResponse<TelemetrySettingsDto>> GetServerTelemetrySettingsAsync(CancellationToken ct)
    {
        logger.LogDebug("Sending request to get server telemetry settings.");
        var responseString = await acsApiHttpClient.SendRequestAsync(ServerIpAddress, this.ServerApiPort.Value, AcsFacadeUrl.ServerTelemetrySettings, RequestMethod.Get, ct);

        if (null == responseString)
        {
            logger.LogWarning("Could not fetch server telemetry settings. Response was null.");
            // The fallback DTO has MayShareAnonymousData false and empty strings.
            return new ApiResponse<TelemetrySettingsDto>(new TelemetrySettingsDto(), false);
        }

        if (!this.TryParse<TelemetrySettingsDto>(responseString, out var responseDto) || responseDto is null)
        {
            logger.LogWarning("Could not fetch server telemetry settings.");
            return new ApiResponse<TelemetrySettingsDto>(new TelemetrySettingsDto(), false);
        }

        logger.LogDebug("Received server telemetry settings.");
        return new ApiResponse<TelemetrySettingsDto>(responseDto, true);
    }

    public async Task<ApiResponse<VersionDto>> GetApiVersionAsync(CancellationToken ct)
    {
        logger.LogDebug("Sending request to get API version.");
        var responseString = await acsApiHttpClient.SendRequestAsync(ServerIpAddress, this.ServerApiPort.Value, AcsFacadeUrl.ApiVersion, RequestMethod.Get, ct);

        if (null == responseString)
        {
            logger.LogWarning("Could not fetch API version. Response was null.");
            return new ApiResponse<VersionDto>(new VersionDto(), false);
        }

        if (!this.TryParse<VersionDto>(responseString, out VersionDto responseDto) || responseDto is null)
        {
            logger.LogWarning("Could not fetch API version.");
            return new ApiResponse<VersionDto>(new VersionDto(), false);
        }

        logger.LogDebug("Received API version.");
        return new ApiResponse<VersionDto>(responseDto, true);
    }

    public async Task<ApiResponse<SystemDto>> GetSystemInformationAsync(CancellationToken ct)
    {
        logger.LogDebug("Sending request to get system information.");
        var responseString = await acsApiHttpClient.SendRequestAsync(ServerIpAddress, this.ServerApiPort.Value, AcsFacadeUrl.System, RequestMethod.Get, ct);

        if (null == responseString)
        {
            logger.LogWarning("Could not fetch system information. Response was null.");
            return new ApiResponse<SystemDto>(new SystemDto(), false);
        }

        if (!this.TryParse(responseString, out SystemDto responseDto) || responseDto is null)
        {
            logger.LogWarning("Could not fetch system information.");
            return new ApiResponse<SystemDto>(new SystemDto(), false);
        }

        logger.LogDebug("Received system information.");
        return new ApiResponse<SystemDto>(responseDto, true);
    }

    /// <summary>
    /// Logs and returns false for a null or empty string or for any deserialization exception.
    /// CallerMemberName fills in the calling method's name for the log entry.
    /// </summary>
    private bool TryParse<T>(string jsonToParse, out T value, [CallerMemberName] string callerMemberName = "")
        where T : class
    {
        if (string.IsNullOrEmpty(jsonToParse))
        {
            logger.LogError("Failed to parse JSON as {Type} from {Caller}: The string to convert was null or empty.", typeof(T).Name, callerMemberName);
            value = null;
            return false;
        }

        try
        {
            // Returns true with a null value when the JSON is the literal null, which is why every
            // caller also checks the result for null. Default serializer options are used, so
            // property names are matched case-sensitively.
            value = JsonSerializer.Deserialize<T>(jsonToParse);
            return true;
        }
        catch (Exception e)
        {
            // The whole raw response string is written to the error log.
            logger.LogError(e, "Failed to parse JSON as {Type} from {Caller}: The string to convert was '{JsonString}'.", typeof(T).Name, callerMemberName, jsonToParse);
            value = null;
            return false;
        }
    }
}
