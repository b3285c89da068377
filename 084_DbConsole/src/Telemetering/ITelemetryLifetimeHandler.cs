/*
 * Telemetry handler with an Initialize call and disposal through IDisposable.
 */
using System;

namespace DbConsole.Telemetering
{
    internal interface ITelemetryLifetimeHandler : IDisposable
    {
        void Initialize();
    }
}
