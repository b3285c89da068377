/*
 * Multi-value converter for a schedule's display name. values[0] is the schedule and values[1] is
 * the whole schedule list. The server name is appended only when that list spans more than one
 * non-empty server ID. Fewer than two values, or a null or mistyped entry in either slot, gives an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Schedules.Models;
using CA.Core.Properties;

namespace Client.Configuration.Rules.Converters
{
    /// <summary>
    ///     Converter for showing schedule names with server name if the schedule is applicable for several server systems
    /// </summary>
    public class ScheduleDisplayNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length >= 2)
            {
                var schedule = values[0] as ScheduleModel;
                var schedules = values[1] as IEnumerable<ScheduleModel>;

                // Example: servers A, A, B and Empty reduce to the distinct IDs {A, B}, a count of
                // 2, so the result is "Name (ServerName)". With only A and Empty the count is 1
                // and the next branch returns the bare Name.
                if (schedule != null && schedules != null && schedules.Where(s=> s.ServerId != ServerId.Empty).Select(s=> s.ServerId).Distinct().Count() > 1)
                {
                    return "{0} ({1})".FormatUI(schedule.Name, schedule.ServerName);
                }

                if (schedule != null && schedules != null)
                {
                    return schedule.Name;
                }
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Works one way only; a binding that tries to write back throws.
            throw new NotSupportedException();
        }
    }
}
