/*
 * Crash found in the event log, with its record id and time.
 */
namespace NatsAdmin.NatsBroker.CrashDetection.Model;

public record BrokerCrashEvent(CrashType CrashType, long RecordId, DateTime TimeCreated);
