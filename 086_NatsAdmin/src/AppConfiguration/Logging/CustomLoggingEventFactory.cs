/*
 * Wraps the default log4net event factory so each log event can carry a threadId property: the
 * managed thread id, followed by " : " and the thread name when the thread has one. The value is
 * stored in the per-thread log4net context the first time a thread logs and is reused afterwards;
 * building the event itself is handed unchanged to the inner factory.
 */
using System;
using System.Threading;
using log4net;
using log4net.Core;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Log4Net.AspNetCore.Entities;

namespace NatsAdmin.AppConfiguration.Logging;

internal class CustomLoggingEventFactory : ILog4NetLoggingEventFactory
{
    private readonly ILog4NetLoggingEventFactory innerFactory = new Log4NetLoggingEventFactory();

    public LoggingEvent CreateLoggingEvent<TState>(
        in MessageCandidate<TState> messageCandidate, log4net.Core.ILogger logger, Log4NetProviderOptions options, IExternalScopeProvider scopeProvider)
    {
        // ThreadContext properties are per thread, so the text is built only on a thread's first
        // event; a name given to the thread later is not picked up.
        if (ThreadContext.Properties["threadId"] == null)
        {
            var managedThreadName = Thread.CurrentThread.Name;

            var stringToAppendAfterThreadIdLogValue =
                string.IsNullOrEmpty(managedThreadName) ?
                    string.Empty :
                    $" : {managedThreadName}";

            ThreadContext.Properties["threadId"] = $"{Environment.CurrentManagedThreadId}{stringToAppendAfterThreadIdLogValue}";
        }

        return innerFactory.CreateLoggingEvent(in messageCandidate, logger, options, scopeProvider);
    }
}
