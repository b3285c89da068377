/*
 * Turns an alarm type, a caller-supplied title or message, and a dictionary of log keys into
 * display text: a short category and a longer description. Descriptions come first from a per-type
 * table built once at construction from the supplied key translators. A fixed switch covers the
 * types that table lacks. Category titles come from resource templates filled with the device
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using CA.Core.Properties;
using JetBrains.Annotations;
using Telvonex.Core.Logging;
using LogTranslation.Properties;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using LogValue = LogTranslation.Private.LogValue;

namespace LogTranslation
{
    [SingleInstance]
    public partial class AlarmTranslator : IAlarmTranslator
    {
        private const string DefaultValue = "-";
        /// <summary>
        /// Built once in the constructor and only read afterwards; checked before the switch in
        /// ToDescription.
        /// </summary>
        private readonly IReadOnlyDictionary<AlarmType, LogValue> descriptions;

        public AlarmTranslator([NotNull] IEnumerable<ILogKeyTranslator> logKeyTranslator)
        {
            descriptions = InitializeDescriptions(logKeyTranslator);
        }

        public string ToCategory(AlarmType alarmType, string title,
            IDictionary<LogKey, string> keys)
        {
            // A missing key and a key mapped to null both yield "-", e.g. keys without DeviceName
            // give a title built from "-".
            string GetKeyValue(LogKey key) => keys.TryGetValue(key, out var value) ? value ?? DefaultValue : DefaultValue;
            switch (alarmType)
            {
                case AlarmType.Manual:
                case AlarmType.Standard:
                    // Manual and Standard alarms show the caller's own title, or "-" when it is
                    // null.
                    return title ?? DefaultValue;

                case AlarmType.MotionDetection:
                    return Resources.MotionDetection_Title.FormatUI(GetKeyValue(LogKey.DeviceName));

                case AlarmType.ObjectDetection:
                    return Resources.ObjectDetection_Title.FormatUI(GetKeyValue(LogKey.DeviceName));

                // Every other type shares one generic system-alarm title.
                default:
                    return Resources.Alarm_SystemAlarm_Title;
            }
        }

        public string ToDescription(AlarmType alarmType, string message,
            IDictionary<LogKey, string> keys)
        {
            // A table entry takes precedence, so even Manual or Standard would use the table's
            // text if present there.
            if (descriptions.TryGetValue(alarmType, out var logValue))
            {
                return logValue.ToDescription(keys);
            }
            switch (alarmType)
            {
                case AlarmType.Manual:
                case AlarmType.Standard:
                    return message;

                // Types found neither in the table nor here are logged as errors and shown with a
                // generic unknown text.
                default:
                    Log.Error($"Unknown alarm type: {alarmType}");
                    return Resources.Unknown;
            }
        }

        /// <summary>
        /// True when the filter is a case-insensitive substring of the raw resource string, before
        /// FormatUI fills in the device name.
        /// </summary>
        public static bool IsMotionDetection(string filter) => Resources.MotionDetection_Title.Contains(filter, StringComparison.InvariantCultureIgnoreCase);

        public static bool IsSystemAlarm(string filter) => Resources.Alarm_SystemAlarm_Title.Contains(filter, StringComparison.InvariantCultureIgnoreCase);
    }
}
