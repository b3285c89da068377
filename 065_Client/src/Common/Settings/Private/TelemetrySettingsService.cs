/*
 * Turns settings objects into telemetry records by reflection. Each settings instance that has
 * finished loading contributes one record per public property marked with
 * TelemetrySettingsPropertyAttribute. Each record holds the attribute's telemetry name and default
 * value, the property's current value, and the settings type name as group. All work is done
 * synchronously and returned as an already completed task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;

namespace Client.Common.Settings.Private
{
    /// <summary>
    ///     Telemetry source that reports settings information to an application's telemetry.
    /// </summary>
    internal class TelemetrySettingsService : ITelemetrySource
    {
        private readonly IReadOnlyList<ISettings> settings;

        public TelemetrySettingsService(IReadOnlyList<ISettings> settings)
        {
            this.settings = settings;
        }

        public bool SendTelemetryBeforeClosing => false;

        public Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct)
        {
            var messages = new List<TelemetryRecord>();
            
            foreach (var setting in settings)
            {
                // Skipped while loading or before the first load, so only values from a finished
                // load are reported.
                if (setting.IsLoading || !setting.HasBeenLoaded)
                {
                    continue;
                }

                var settingType = setting.GetType();

                // GetProperties() returns public properties only, so a marked non-public property
                // is not reported.
                var decoratedTelemetryProperties = settingType.GetProperties()
                                                        .Where(prop => prop.IsDefined(typeof(TelemetrySettingsPropertyAttribute)));

                foreach (var settingPropertyInfo in decoratedTelemetryProperties)
                {
                    var propertyAttribute = ((TelemetrySettingsPropertyAttribute)settingPropertyInfo.GetCustomAttribute(typeof(TelemetrySettingsPropertyAttribute)));

                    // Values become strings through ToString, so a property set to true with
                    // default false gives "True" and "False"; a null value or null default leaves
                    // a null entry.
                    var telemetryMessage = new Dictionary<TelemetryProperty, string>
                    {
                        { StatefulTelemetry.Event.Properties.Name, propertyAttribute.TelemetryName },
                        { StatefulTelemetry.Event.Properties.Value, settingPropertyInfo.GetValue(setting)?.ToString() },
                        { StatefulTelemetry.Event.Properties.DefaultValue, propertyAttribute.DefaultValue?.ToString() },
                        { StatefulTelemetry.Event.Properties.Group, settingType.Name },
                    };

                    // Every record shares the same category and label; only the properties tell
                    // them apart.
                    messages.Add(new TelemetryRecord()
                    {
                        Category = StatefulTelemetry.Event.Category.VMSState,
                        Label = "SettingCurrentValue",
                        Properties = telemetryMessage
                    });
                }
            }

            return Task.FromResult((IEnumerable<TelemetryRecord>)messages);
        }
    }
}
