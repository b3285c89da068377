/*
 * Defines a disposable service that raises an event carrying a bool whenever user activity
 * changes.
 */
using System;
using Telvonex.Core.Threading;

namespace Client.Common.UserActivityMonitoring
{
    public interface IUserActivityMonitoringService : IDisposable
    {
        event EventHandler<EventArgs<bool>> UserActivityChanged;
    }
}
