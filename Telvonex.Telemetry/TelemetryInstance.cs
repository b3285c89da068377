using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Telemetry
{
    /// <summary>
    /// Queues events and exceptions stamped with the context while enabled (from creation until
    /// Disable; a new instance counts as enabled by opt-in, so Disable(onlyIfEnabledByOptIn) turns
    /// it off), lets at most MessageLimiterMaxMessages through per MessageLimiterOvertimeSpan, and
    /// on flush appends the queue as JSON lines to the outbox file of the instrumentation key
    /// (TELVONEX_TELEMETRY_DIR, else the temp folder), from where the uploader takes them.
    /// </summary>
    public class TelemetryInstance : ITelemetryInstance
    {
        private readonly ITelemetryContext context;
        private readonly object sync = new object();
        private readonly List<TelemetryItem> queue = new List<TelemetryItem>();
        private readonly Queue<DateTimeOffset> sentTimes = new Queue<DateTimeOffset>();
        private bool disabledByOptOut;
        private bool enabledByOptIn = true;

        public TelemetryInstance(ITelemetryContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public bool IsEnabled { get; private set; } = true;

        public string OutboxPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("TELVONEX_TELEMETRY_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Path.GetTempPath(), "TelvonexTelemetry");
                }

                return Path.Combine(dir, (string.IsNullOrEmpty(context.InstrumentationKey) ? "default" : context.InstrumentationKey) + ".jsonl");
            }
        }

        public void Enable(bool onlyIfDisabledByOptOut = false)
        {
            lock (sync)
            {
                if (onlyIfDisabledByOptOut && IsEnabled)
                {
                    return;
                }

                IsEnabled = true;
                enabledByOptIn = true;
                disabledByOptOut = false;
            }
        }

        public void Disable(bool onlyIfEnabledByOptIn = false)
        {
            lock (sync)
            {
                if (onlyIfEnabledByOptIn && !enabledByOptIn)
                {
                    return;
                }

                IsEnabled = false;
                enabledByOptIn = false;
                disabledByOptOut = true;
                queue.Clear();
            }
        }

        public void Event(string category, string eventName, IDictionary<string, string> properties = null)
        {
            Add(new TelemetryItem { Kind = "event", Category = category, Name = eventName, Properties = Stamp(properties) });
        }

        public void Exception(string category, Exception exception, bool isFatal, IDictionary<string, string> properties = null)
        {
            var stamped = Stamp(properties);
            stamped["ExceptionType"] = exception?.GetType().FullName;
            stamped["ExceptionMessage"] = exception?.Message;
            stamped["StackTrace"] = exception?.StackTrace;
            Add(new TelemetryItem { Kind = "exception", Category = category, Name = exception?.GetType().Name, IsFatal = isFatal, Properties = stamped });
        }

        public void Event(string category, string eventName, IDictionary<string, string> properties, bool limitBypass, bool feedbackBypass)
        {
            var item = new TelemetryItem { Kind = "event", Category = category, Name = eventName, Properties = Stamp(properties) };
            if (!limitBypass)
            {
                Add(item);
                return;
            }

            item.Timestamp = DateTimeOffset.UtcNow;
            lock (sync)
            {
                if (IsEnabled)
                {
                    queue.Add(item);
                }
            }
        }

        public Task<bool> ExceptionAsync(string category, Exception exception, bool isFatal, CancellationToken ct, IDictionary<string, string> properties = null, bool limitBypass = false)
        {
            Exception(category, exception, isFatal, properties);
            return FlushAsync(ct);
        }

        public void Flush()
        {
            FlushAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        public Task<bool> FlushAsync(CancellationToken ct)
        {
            List<TelemetryItem> items;
            lock (sync)
            {
                items = queue.ToList();
                queue.Clear();
            }

            if (items.Count == 0)
            {
                return Task.FromResult(true);
            }

            try
            {
                ct.ThrowIfCancellationRequested();
                var path = OutboxPath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var text = new StringBuilder();
                foreach (var item in items)
                {
                    text.AppendLine(JsonSerializer.Serialize(item));
                }

                File.AppendAllText(path, text.ToString());
                return Task.FromResult(true);
            }
            catch (IOException)
            {
                return Task.FromResult(false);
            }
            catch (UnauthorizedAccessException)
            {
                return Task.FromResult(false);
            }
        }

        private IDictionary<string, string> Stamp(IDictionary<string, string> properties)
        {
            var stamped = new Dictionary<string, string>();
            foreach (var pair in context.CustomProperties)
            {
                stamped[pair.Key] = pair.Value;
            }

            if (properties != null)
            {
                foreach (var pair in properties)
                {
                    stamped[pair.Key] = pair.Value;
                }
            }

            stamped["UserId"] = context.UserId;
            stamped["SessionId"] = context.SessionId;
            stamped["UserAgent"] = context.UserAgent;
            stamped["ProductVersion"] = context.ProductVersion;
            stamped["OperatingSystem"] = context.OperatingSystem;
            return stamped;
        }

        private void Add(TelemetryItem item)
        {
            item.Timestamp = DateTimeOffset.UtcNow;
            lock (sync)
            {
                if (!IsEnabled)
                {
                    return;
                }

                var processors = context.GetCustomExtendedTelemetryProcessor();
                if (processors != null && processors.Any(processor => !processor.Process(item)))
                {
                    return;
                }

                if (context.MessageLimiterActive)
                {
                    while (sentTimes.Count > 0 && item.Timestamp - sentTimes.Peek() > context.MessageLimiterOvertimeSpan)
                    {
                        sentTimes.Dequeue();
                    }

                    if (sentTimes.Count >= context.MessageLimiterMaxMessages)
                    {
                        return;
                    }

                    sentTimes.Enqueue(item.Timestamp);
                }

                queue.Add(item);
            }
        }
    }
}
