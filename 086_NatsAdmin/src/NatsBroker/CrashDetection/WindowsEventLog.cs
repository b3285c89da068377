/*
 * Reads Service Control Manager error events from the Windows System event log and turns the
 * broker's own entries into crash events. The wrapper pulls EventRecords from an EventLogReader
 * and converts each one into a LogEvent holding the id, record id, creation time and property
 * values. The base class builds the XML query that selects these events. It also checks whether an
 * event's first property matches the broker service name, and maps event ids to crash types. The
 * query, the filter and the mapping use the same three event ids, and the filter and the mapping
 * reject any other id with NotSupportedException.
 */
using System.Diagnostics.Eventing.Reader;
using System.Security.Principal;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using NatsAdmin.NatsBroker.CrashDetection.Model;

namespace NatsAdmin.NatsBroker.CrashDetection;

#pragma warning disable CA1416 // The windows event log is only supported for windows

/// <summary>
/// Windows event log wrapper.
/// </summary>
public sealed class EventLogReaderWrapper : IEventLogReader
{
    /// <summary>
    /// Owned by this wrapper and disposed with it.
    /// </summary>
    private readonly EventLogReader reader;

    /// <summary>
    /// Initializes a new instance of the <see cref="EventLogReaderWrapper"/> class.
    /// </summary>
    /// <param name="eventLogQuery">The query used to filter events.</param>
    public EventLogReaderWrapper(EventLogQuery eventLogQuery)
    {
        this.reader = new EventLogReader(eventLogQuery);
    }

    public void Dispose()
    {
        this.reader.Dispose();
    }

    public LogEvent? ReadEvent()
    {
        var eventRecord = this.reader.ReadEvent();
        // A null record means the reader has no more matching events, and that null is passed
        // through to the caller.
        return eventRecord == null ? null : EventRecordConverter.ToLogEvent(eventRecord);
    }
}

internal static class EventRecordConverter
{
    /// <summary>
    /// Property order is kept, so index 0 is the first insertion value.
    /// IsCrashEventFromNatsBrokerService reads that value as the service name.
    /// </summary>
    public static LogEvent ToLogEvent(EventRecord eventRecord)
    {
        return new LogEvent(
            eventRecord.Id,
            eventRecord.RecordId,
            eventRecord.TimeCreated,
            eventRecord.Properties.Select(property => property.Value).Cast<object>().ToList());
    }
}

/// <summary>
/// The base class for storing and retrieving windows event log events.
/// </summary>
internal class WindowsEventLogBase
{
    private readonly ILogger<WindowsEventLogBase> logger;
    private const string ServiceControlManagerEventSourceName = "Service Control Manager";
    /// <summary>
    /// Level 2 is the Windows event log Error level.
    /// </summary>
    private const int ErrorLevel = 2;
    protected const int RelativeSearchStartInHours = -1;
    internal const int FailedToStartEventId = 7000;
    internal const int UnexpectedTerminationId = 7034;
    internal const int UnexpectedTerminationWithRecoveryId = 7031;
    protected const string SystemEventLogName = "System";

    public WindowsEventLogBase(ILogger<WindowsEventLogBase> logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Returns null and logs a warning when the record id or creation time is missing. It throws
    /// for ids outside the three crash ids, so callers should pass only events selected by
    /// GetServiceCrashQuery.
    /// </summary>
    protected BrokerCrashEvent? TryCreateCrashEvent(LogEvent eventRecord)
    {
        CrashType crashType;
        if (!eventRecord.RecordId.HasValue || !eventRecord.TimeCreated.HasValue)
        {
            logger.LogWarning(
                "Broker crash windows log event with id {EventId} did not have a record id or creation time set.",
                eventRecord.Id);
            return null;
        }

        switch (eventRecord.Id)
        {
            // Both termination ids mean the service stopped while it was running. 7000 means it
            // failed to start.
            case UnexpectedTerminationWithRecoveryId:
            case UnexpectedTerminationId:
                crashType = CrashType.OnExecution;
                break;
            case FailedToStartEventId:
                crashType = CrashType.OnStart;
                break;
            default:
                throw new NotSupportedException($"Unsupported event id {eventRecord.Id}");
        }

        return new BrokerCrashEvent(crashType, eventRecord.RecordId.Value, eventRecord.TimeCreated.Value);
    }

    protected static string GetServiceCrashQuery(DateTime? createdAfterTime = null)
    {
        // With no time given, the clause is empty and the query matches qualifying events of any
        // age. Otherwise the time is converted to UTC and written in round-trip "o" format as a
        // lower bound on SystemTime.
        var timeSearchClause = createdAfterTime == null
            ? string.Empty
            : $" and TimeCreated[@SystemTime>='{createdAfterTime.Value.ToUniversalTime():o}']";
        // The XPath restricts the provider, the Error level and the three ids inside the System
        // element. The optional time clause supplies its own leading " and ".
        var queryList =
            new XElement("QueryList",
                new XElement(
                    "Query",
                    new XAttribute("Id", "0"),
                    new XAttribute("Path", SystemEventLogName),
                    new XElement(
                        "Select",
                        new XAttribute("Path", SystemEventLogName),
                        $"*[System[Provider[@Name='{ServiceControlManagerEventSourceName}'] and " +
                        $"(Level={ErrorLevel}) and " +
                        $"(EventID={FailedToStartEventId} or EventID={UnexpectedTerminationWithRecoveryId} or EventID={UnexpectedTerminationId}) " +
                        $"{timeSearchClause}]]")));

        // The result is the QueryList XML as text.
        return queryList.ToString();
    }

    protected bool IsCrashEventFromNatsBrokerService(LogEvent eventRecord)
    {
        switch (eventRecord.Id)
        {
            case FailedToStartEventId:
            case UnexpectedTerminationWithRecoveryId:
            case UnexpectedTerminationId:
                // The first property is taken as the name of the service that crashed. A missing
                // property counts as not the broker.
                var property = eventRecord.Properties.FirstOrDefault();
                if (property == null)
                {
                    logger.LogError("Failed reading service name from event");
                    return false;
                }

                var eventLogServiceName = property.ToString();
                // The comparison ignores case, so any casing of the fixed service name matches.
                return string.Equals(eventLogServiceName, "TELVONEX NATS Broker", StringComparison.InvariantCultureIgnoreCase);
            default:
                // Unlike TryCreateCrashEvent, this does not return null or false for an unknown
                // id. It throws.
                throw new NotSupportedException($"Event type {eventRecord.Id} is not supported");
        }
    }
}
