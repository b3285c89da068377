using System;
using System.Collections.Generic;

namespace CA.Core.Telemetering.ExceptionStatistics
{
    /// <summary>
    /// Counts the exceptions a part of the client caught, per group; each group is sent as telemetry of its category.
    /// </summary>
    public interface IExceptionStatisticsService
    {
        /// <summary>
        /// Registers a group before exceptions are added to it; exceptionTypes may be null (no list of types).
        /// </summary>
        void AddGroup(TelemetryCategory category, string groupId, List<Type> exceptionTypes = null);

        /// <summary>
        /// Counts an exception in a registered group, under the given key when there is one.
        /// </summary>
        void AddException(string groupId, Exception exception, string key = null);
    }
}
