/*
 * Keeps a time-ordered window of broker ping replies and turns a new reply plus the oldest reply
 * still in the window into per-day traffic rates. A caller passes each reply to
 * AddPingToAggregation. That method resets the window when timestamps go backwards or the broker
 * has restarted, prunes replies older than the configured span, and returns the baseline reply.
 * The caller then passes the reply and that baseline to CalculateTelemetryFromPing. The window
 * list is the only state kept between calls.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

namespace NatsAdmin.NatsBroker.Monitoring;

internal class NatsBrokerTelemetryDataAggregationService : INatsBrokerTelemetryDataAggregationService
{
    /// <summary>
    /// Replies are stored in the order they were added. Clearing the list on out-of-order
    /// timestamps keeps their server times non-decreasing, so the first entry is always the oldest.
    /// </summary>
    private readonly List<SystemPingReply> listOfPingResponses;
    private readonly ILogger<NatsBrokerTelemetryDataAggregationService> logger;
    /// <summary>
    /// Supplies the maximum window span used when pruning old replies.
    /// </summary>
    private readonly IOptions<NatsAppSettings> natsAppSettings;

    public NatsBrokerTelemetryDataAggregationService(
        IOptions<NatsAppSettings> natsAppSettings,
        ILogger<NatsBrokerTelemetryDataAggregationService> logger)
    {
        this.natsAppSettings = natsAppSettings;
        this.logger = logger;
        listOfPingResponses = new List<SystemPingReply>();
    }

    /// <summary>
    /// A read-only view over the live list rather than a snapshot, so it reflects later adds,
    /// prunes and clears.
    /// </summary>
    internal IEnumerable<SystemPingReply> AggregatedPingResponses => listOfPingResponses.AsReadOnly();

    /// <summary>
    /// Returns the oldest reply kept before the new one is appended, or null when the window was
    /// empty or has just been reset.
    /// </summary>
    public SystemPingReply? AddPingToAggregation(SystemPingReply currentPingResponse)
    {
        // Captured once, so both reset checks compare against this earlier last entry even after
        // the first check has cleared the list.
        SystemPingReply? latestResponse = listOfPingResponses.LastOrDefault();
        if (latestResponse is not null && latestResponse.Server.CurrentDateAndTime > currentPingResponse.Server.CurrentDateAndTime)
        {
            logger.LogWarning(
                "Clearing ping aggregation list as the latest ping to add is older than the previously added ping.");
            listOfPingResponses.Clear();
        }

        // If the latest reply is timestamped before the new reply's server start, the broker's
        // counters restarted, so older replies can no longer be subtracted.
        if (latestResponse is not null &&
            latestResponse.Server.CurrentDateAndTime < currentPingResponse.Statistics.ServerStartDateAndTime)
        {
            logger.LogWarning(
                "Clearing ping aggregation list as the NATS broker has restarted since the previously added ping.");
            listOfPingResponses.Clear();
        }

        if (listOfPingResponses.Any())
        {
            // Example: with a one-day span and kept replies at 08:00, 14:00 and 20:00, a new reply
            // at 10:00 the next day sets the cutoff to 10:00 the day before. That removes the
            // 08:00 reply and leaves 14:00 as the baseline returned.
            DateTimeOffset pruningCutoffDateTime =
                currentPingResponse.Server.CurrentDateAndTime - natsAppSettings.Value.MaximumTimeSpanForNatsBrokerThroughputCalculation;
            int numberOfPrunedResponses =
                listOfPingResponses.RemoveAll(response => response.Server.CurrentDateAndTime < pruningCutoffDateTime);
            logger.LogInformation(
                "Removed {NumberOfPrunedResponses} ping responses older than the cutoff time.",
                numberOfPrunedResponses);
        }

        // Read before the add, so the new reply is never returned as its own baseline.
        var minimumPingResponse = listOfPingResponses.FirstOrDefault();
        listOfPingResponses.Add(currentPingResponse);
        return minimumPingResponse;
    }

    /// <summary>
    /// Divides each counter change by the elapsed days; for example, 500 messages sent over 12
    /// hours gives 1000 per day. A zero elapsed time gives Infinity or NaN from double division
    /// rather than an exception.
    /// </summary>
    public NatsBrokerPingTelemetry CalculateTelemetryFromPing(
        SystemPingReply currentPingResponse, SystemPingReply? olderPingResponse)
    {
        var difference = GetDifference(currentPingResponse, olderPingResponse);

        double numberOfDays = difference.ElapsedTime.TotalDays;
        return new NatsBrokerPingTelemetry(
            difference.ElapsedTime,
            difference.SentMessageCountDelta / numberOfDays,
            difference.SentMessageByteDelta / numberOfDays,
            difference.ReceivedMessageCountDelta / numberOfDays,
            difference.ReceivedMessageByteDelta / numberOfDays);
    }

    /// <summary>
    /// Uses the older reply as the baseline only when the current server start is not later than
    /// the older one. Otherwise, or when there is no older reply, it measures from server start
    /// using the raw counters.
    /// </summary>
    private static PingDelta GetDifference(
        SystemPingReply currentPingResponse, SystemPingReply? olderPingResponse)
    {
        if (olderPingResponse is not null && currentPingResponse.Statistics.ServerStartDateAndTime <=
            olderPingResponse.Statistics.ServerStartDateAndTime)
        {
            return new PingDelta(
                currentPingResponse.Server.CurrentDateAndTime - olderPingResponse.Server.CurrentDateAndTime,
                currentPingResponse.Statistics.Sent.NumberOfMessages -
                    olderPingResponse.Statistics.Sent.NumberOfMessages,
                currentPingResponse.Statistics.Sent.NumberOfBytes - olderPingResponse.Statistics.Sent.NumberOfBytes,
                currentPingResponse.Statistics.Received.NumberOfMessages -
                    olderPingResponse.Statistics.Received.NumberOfMessages,
                currentPingResponse.Statistics.Received.NumberOfBytes -
                    olderPingResponse.Statistics.Received.NumberOfBytes);
        }

        return new PingDelta(
            currentPingResponse.Server.CurrentDateAndTime - currentPingResponse.Statistics.ServerStartDateAndTime,
            currentPingResponse.Statistics.Sent.NumberOfMessages,
            currentPingResponse.Statistics.Sent.NumberOfBytes,
            currentPingResponse.Statistics.Received.NumberOfMessages,
            currentPingResponse.Statistics.Received.NumberOfBytes);
    }

    /// <summary>
    /// Message counts are int and byte counts are long, matching the reply's counter types.
    /// </summary>
    private record PingDelta(
        TimeSpan ElapsedTime,
        int SentMessageCountDelta,
        long SentMessageByteDelta,
        int ReceivedMessageCountDelta,
        long ReceivedMessageByteDelta);
}
