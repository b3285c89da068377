/*
 * Event log entry reduced to id, record id, time and properties.
 */
namespace NatsAdmin.NatsBroker.CrashDetection.Model;

public record LogEvent(int Id, long? RecordId, DateTime? TimeCreated, IList<object> Properties);
