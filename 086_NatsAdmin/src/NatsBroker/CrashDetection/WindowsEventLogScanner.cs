/*
 * Searches the System event log for the most recent broker crash in the past hour. It builds a
 * query from the base class's crash filter and a cutoff time, then reads newest first through a
 * reader from the injected factory. It returns the first event that passes the crash check, or
 * null if none matches.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using NatsAdmin.NatsBroker.CrashDetection.Model;

namespace NatsAdmin.NatsBroker.CrashDetection;

internal sealed class WindowsEventLogScanner : WindowsEventLogBase, IWindowsEventLogScanner
{
    private Func<EventLogQuery, IEventLogReader> eventLogReaderProvider;
    public WindowsEventLogScanner(ILogger<WindowsEventLogScanner> logger, 
        Func<EventLogQuery, IEventLogReader> eventLogReaderProviderFunc) : base(logger)
    {
        eventLogReaderProvider = eventLogReaderProviderFunc;
    }

    public BrokerCrashEvent? FindLatestBrokerCrashEvent()
    {
        // Search for log events from the last hour
        var endOfCrashDetectionGracePeriod = DateTime.Now.AddHours(-1);
        var query = GetServiceCrashQuery(endOfCrashDetectionGracePeriod);
        var eventLogQuery = new EventLogQuery(SystemEventLogName, PathType.LogName, query)
        {
            // Enumerate in descending order to always get the latest event
            ReverseDirection = true
        };

        // The using declaration disposes the reader on every return path, including the early
        // return inside the loop.
        using var eventReader = eventLogReaderProvider(eventLogQuery);

        var logEvent = eventReader.ReadEvent();
        while (logEvent != null)
        {
            if (IsCrashEventFromNatsBrokerService(logEvent))
                return TryCreateCrashEvent(logEvent);
            logEvent = eventReader.ReadEvent();
        }

        return null;
    }
}
