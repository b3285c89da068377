using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CA.Core.Telemetering.ExceptionStatistics.Private
{
    /// <summary>
    /// Counts the caught exceptions per group, under their key or else their type name. The counts are sent as
    /// telemetry a while after the first group is registered and then once a day (while telemetry is enabled), one
    /// event per counted key in the group's category, and start again from zero after each send.
    /// </summary>
    [SingleInstance]
    internal class ExceptionStatisticsService : IExceptionStatisticsService
    {
        private const string EventName = "ExceptionStatistics";
        private static readonly TimeSpan FirstDelay = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan Interval = TimeSpan.FromDays(1);

        private readonly Dictionary<string, ExceptionGroup> groups = new Dictionary<string, ExceptionGroup>();
        private readonly object syncRoot = new object();
        private Task sending;

        public void AddGroup(TelemetryCategory category, string groupId, List<Type> exceptionTypes = null)
        {
            lock (syncRoot)
            {
                // A group registered again (e.g. by each new instance of its part) keeps its counts.
                if (!groups.ContainsKey(groupId))
                {
                    groups.Add(groupId, new ExceptionGroup(category, exceptionTypes));
                }

                if (sending == null)
                {
                    sending = SendPeriodicallyAsync();
                }
            }
        }

        public void AddException(string groupId, Exception exception, string key = null)
        {
            lock (syncRoot)
            {
                if (!groups.TryGetValue(groupId, out var group))
                {
                    Log.Warn("Exception of unregistered group {0} not counted: {1}", groupId, exception.GetType().Name);
                    return;
                }

                // A group that lists exception types counts only those (and their subtypes).
                if (group.ExceptionTypes != null && group.ExceptionTypes.Count > 0 &&
                    !group.ExceptionTypes.Any(type => type.IsInstanceOfType(exception)))
                {
                    return;
                }

                var countKey = key ?? exception.GetType().FullName;
                group.Counts.TryGetValue(countKey, out var count);
                group.Counts[countKey] = count + 1;
            }
        }

        private async Task SendPeriodicallyAsync()
        {
            await Task.Delay(FirstDelay).ConfigureAwait(false);
            while (true)
            {
                Send();
                await Task.Delay(Interval).ConfigureAwait(false);
            }
        }

        private void Send()
        {
            List<(TelemetryCategory category, string groupId, string key, int count)> counts;
            lock (syncRoot)
            {
                counts = groups
                    .SelectMany(group => group.Value.Counts.Select(count => (group.Value.Category, group.Key, count.Key, count.Value)))
                    .ToList();
                foreach (var group in groups.Values)
                {
                    group.Counts.Clear();
                }
            }

            foreach (var (category, groupId, key, count) in counts)
            {
                Telemetry.Event(category, EventName, new TelemetryProperties
                {
                    [TelemetryProperty.Id] = groupId,
                    [TelemetryProperty.ExceptionType] = key,
                    [TelemetryProperty.Count] = count
                });
            }
        }

        private class ExceptionGroup
        {
            public ExceptionGroup(TelemetryCategory category, List<Type> exceptionTypes)
            {
                Category = category;
                ExceptionTypes = exceptionTypes;
            }

            public TelemetryCategory Category { get; }

            public List<Type> ExceptionTypes { get; }

            public Dictionary<string, int> Counts { get; } = new Dictionary<string, int>();
        }
    }
}
