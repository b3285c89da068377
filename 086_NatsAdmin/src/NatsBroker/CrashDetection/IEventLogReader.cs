/*
 * Declares a disposable reader that returns one LogEvent per ReadEvent call.
 */
using System;
using NatsAdmin.NatsBroker.CrashDetection.Model;

namespace NatsAdmin.NatsBroker.CrashDetection
{
    public interface IEventLogReader : IDisposable
    {
        LogEvent ReadEvent();
    }
}
