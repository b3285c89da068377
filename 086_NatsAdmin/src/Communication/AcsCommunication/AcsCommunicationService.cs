/*
 * Talks to the ACS HTTP API on the loopback address, at a port derived from configuration, to open
 * an event subscription session, long-poll it for events, and read server telemetry settings. Each
 * call sends its request through the injected HTTP client, parses the JSON body with the shared
 * TryParse helper, and wraps the outcome in an ApiResponse whose IsOk flag says whether the data
 * is real or a fallback. The session id from the first call is what the long-polling call takes.
 */
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Communication.AcsCommunication.Model;
using NatsAdmin.Communication.HttpCommunication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NatsAdmin.Communication.HttpCommunication.Model;

namespace NatsAdmin.Communication.AcsCommunication;

public class AcsCommunicationService : IAcsCommunicationService
{
    private readonly ILogger logger;
    private readonly IAcsApiHttpClient acsApiHttpClient;

    private static readonly IPAddress ServerIpAddress = IPAddress.Loopback;

    internal Lazy<int> ServerApiPort { get; }

    public AcsCommunicationService(IOptions<AcsEnvironment> acsEnvironment, ILogger<AcsCommunicationService> logger, IAcsApiHttpClient acsApiHttpClient)
    {
        this.logger = logger;
        this.acsApiHttpClient = acsApiHttpClient;
        // Lazy defers reading the options until the first request; the API port is four above the
        // configured base, so a base of 8000 gives port 8004.
        ServerApiPort = new Lazy<int>(() => acsEnvironment.Value.AcsPortNumberBase + 4);
    }

    public async Task<ApiResponse<Guid>> GetEventSubscriptionSessionIdAsync(ICollection<string> namesOfEventsToSubscribeTo, CancellationToken ct)
    {
        // With no event names the query stays empty; names A and "B b" give
        // ?subscriptions=["A","B+b"], each name URL-encoded and quoted.
        var query = string.Empty;
        if (namesOfEventsToSubscribeTo.Any())
        {
            var eventNameStrings = namesOfEventsToSubscribeTo.Select(name => $"\"{System.Web.HttpUtility.UrlEncode(name)}\"");
            query = $"?subscriptions=[{string.Join(',', eventNameStrings)}]";
        }

        logger.LogDebug("Sending request for an event subscription session id.");
        var responseBody = await acsApiHttpClient.SendRequestAsync(ServerIpAddress,
            ServerApiPort.Value,
            AcsFacadeUrl.EventsSession + query,
            RequestMethod.Get,
            ct);
        // A null body, unparsable JSON or a JSON null all count as failure and yield an empty Guid
        // with IsOk false.
        if (responseBody == null
            || !TryParse<EventSessionDto>(responseBody, out var eventSessionDto)
            || eventSessionDto == null)
        {
            logger.LogWarning("Failed to retrieve event subscription session id.");
            return new ApiResponse<Guid>(default, false);
        }

        logger.LogDebug("Received event subscription session id {SessionId}.", eventSessionDto.SessionId);

        return new ApiResponse<Guid>(eventSessionDto.SessionId, true);
    }

    public async Task<ApiResponse<IList<EventDto>>> GetLongPollingEventsAsync(Guid sessionId, TimeSpan timeout, CancellationToken ct)
    {
        // The timeout is truncated to whole milliseconds, so 1.5 seconds becomes timeoutInMs=1500,
        // and the session id is sent inside single quotes.
        var query = $"?sessionId='{sessionId}'&timeoutInMs={(int)timeout.TotalMilliseconds}";
        logger.LogDebug("Sending long polling request to get events for session id {SessionId}.", sessionId);

        var responseBody = await acsApiHttpClient.LongPollingGetAsync(ServerIpAddress,
                ServerApiPort.Value,
                AcsFacadeUrl.Events + query,
                ct);

        // On failure callers still get an empty list rather than null, so they can iterate without
        // checking.
        if (string.IsNullOrEmpty(responseBody) || !TryParse<List<EventDto>>(responseBody, out var events) || events == null)
        {
            logger.LogWarning("Failed to retrieve long polling events.");
            return new ApiResponse<IList<EventDto>>(new List<EventDto>(), false);
        }

        logger.LogDebug("Received {NumberOfEvents} events for session id {SessionId}", events.Count, sessionId);

        return new ApiResponse<IList<EventDto>>(events, true);
    }

    public async Task<ApiResponse<TelemetrySettingsDto>> GetServerTelemetrySettingsAsync(CancellationToken ct)
    {
        logger.LogDebug("Sending request to get server telemetry settings.");
        var responseBody = await acsApiHttpClient.SendRequestAsync(ServerIpAddress,
            ServerApiPort.Value,
            AcsFacadeUrl.ServerTelemetrySettings,
            RequestMethod.Get,
            ct);

        if (responseBody == null)
        {
            logger.LogWarning("Could not fetch server telemetry settings. Response was null.");
            // Both failure paths return a default settings object with sharing disabled and empty
            // strings.
            return new ApiResponse<TelemetrySettingsDto>(new TelemetrySettingsDto(), false);
        }

        if (!TryParse<TelemetrySettingsDto>(responseBody, out var telemetrySettings) || telemetrySettings == null)
        {
            logger.LogWarning("Could not fetch server telemetry settings.");
            return new ApiResponse<TelemetrySettingsDto>(new TelemetrySettingsDto(), false);
        }

        logger.LogDebug("Received server telemetry settings.");
        return new ApiResponse<TelemetrySettingsDto>(telemetrySettings, true);
    }

    /// <summary>
    /// CallerMemberName supplies the calling method's name for the log messages; a literal JSON
    /// null deserializes to null with a true result, which is why callers also check the value.
    /// </summary>
    private bool TryParse<T>(string? jsonToParse, out T? value, [CallerMemberName] string callerMemberName = "") where T : class
    {
        if (string.IsNullOrEmpty(jsonToParse))
        {
            logger.LogError("Failed to parse JSON as {Type} from {Caller}: The string to convert was null or empty.",
                typeof(T).Name,
                callerMemberName);
            value = default;
            return false;
        }

        try
        {
            value = JsonSerializer.Deserialize<T>(jsonToParse);
            return true;
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to parse JSON as {Type} from {Caller}: The string to convert was '{JsonString}'.",
                typeof(T).Name,
                callerMemberName,
                jsonToParse);
            value = default;
            return false;
        }
    }
}
