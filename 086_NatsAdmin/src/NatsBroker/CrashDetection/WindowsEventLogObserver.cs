/*
 * Watches the Windows System event log live and forwards broker crash events to every registered
 * observer. The watcher uses the base class's service crash query. Its handler is attached in the
 * constructor but fires only while StartNotifyingBrokerCrashEventObservers has enabled it; Stop
 * disables it and Dispose releases it. Each written record is converted to a LogEvent, filtered by
 * the base class's crash check, turned into a BrokerCrashEvent and passed to the observers in
 * turn.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using NatsAdmin.NatsBroker.CrashDetection.Model;
using System;
using System.Diagnostics.Eventing.Reader;

namespace NatsAdmin.NatsBroker.CrashDetection;

internal sealed class WindowsEventLogObserver : WindowsEventLogBase, IWindowsEventLogObserver, IDisposable
{
    private readonly ILogger<WindowsEventLogObserver> logger;
    private readonly IEnumerable<IBrokerCrashEventObserver> brokerCrashEventObservers;

    /// <summary>
    /// Field initializers run before the constructor body, so the watcher already exists when the
    /// handler is attached.
    /// </summary>
    private readonly EventLogWatcher eventLogWatcher =
        new(new EventLogQuery("System", PathType.LogName, GetServiceCrashQuery()));

    public WindowsEventLogObserver(ILogger<WindowsEventLogObserver> logger,
        IEnumerable<IBrokerCrashEventObserver> brokerCrashEventObservers) : base(logger)
    {
        this.logger = logger;
        this.brokerCrashEventObservers = brokerCrashEventObservers;

        eventLogWatcher.EventRecordWritten += HandleEventRecordWritten;
    }

    public void Dispose()
    {
        eventLogWatcher.Dispose();
    }

    public void StartNotifyingBrokerCrashEventObservers()
    {
        eventLogWatcher.Enabled = true;
    }

    public void StopNotifyingBrokerCrashEventObservers()
    {
        eventLogWatcher.Enabled = false;
    }

    private void HandleEventRecordWritten(object? sender, EventRecordWrittenEventArgs e)
    {
        logger.LogDebug("An event log watch event has occurred.");
        // When set, the watcher itself failed and the event carries no record to read.
        if (e.EventException != null)
        {
            logger.LogError(e.EventException, "Subscribing to written event record events failed.");
            return;
        }

        try
        {
            if (e.EventRecord is null)
            {
                logger.LogDebug("Event log watch handler called but event record was null.");
                return;
            }

            var eventLogEvent = EventRecordConverter.ToLogEvent(e.EventRecord);

            if (IsCrashEventFromNatsBrokerService(eventLogEvent))
            {
                logger.LogDebug("Handling a NATS broker event with record id {recordId}.",
                    eventLogEvent.RecordId);

                // May return null, in which case no observer is called for this record.
                var brokerCrashEvent = TryCreateCrashEvent(eventLogEvent);
                if (brokerCrashEvent != null)
                    foreach (var observer in brokerCrashEventObservers)
                        observer.HandleBrokerCrashEvent(brokerCrashEvent);
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Exception when handling broker crash event.");
        }
    }
}
