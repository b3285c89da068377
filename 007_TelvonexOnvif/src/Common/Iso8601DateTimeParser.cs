/*
 * Adds a duration string such as P1Y2M3DT4H5M to a DateTime. AddDuration validates the text,
 * splits it at T into a date part and a time part, and AddDurationParts then applies each unit in
 * turn, reading its number with a small regex built for that unit. Invalid input returns the date
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;

namespace Telvonex.Onvif.Common
{
    /// <summary>
    ///     This is a simple ISO8601 DateTime parser.
    /// </summary>
    public static class Iso8601DateTimeParser
    {
        /// <summary>
        ///     Adds a duration to a DateTime.
        /// </summary>
        /// <param name="duration">The duration to add.</param>
        /// <param name="originalDateTime">The original DateTime.</param>
        /// <returns>
        ///     Returns <see cref="DateTime"/> with the added duration. If the duration format is not valid or
        ///     the format is not supported, the original <paramref name="originalDateTime"/> is returned.
        /// </returns>
        public static DateTime AddDuration(string duration, DateTime originalDateTime)
        {
            // Null or blank text, fractions, minus signs and lowercase letters all fail here, so
            // the caller gets the input date back and nothing is logged.
            if (!IsValidDurationFormat(duration))
            {
                return originalDateTime;
            }

            // For P1Y2M3DT4H5M the period part is 1Y2M3D and the time part is 4H5M, and a missing
            // T gives an empty time part. The two are kept apart because M means months before T
            // and minutes after it.
            var periodPartOfDuration = GetPeriodPartOfDuration(duration);
            var timePartOfDuration = GetTimePartOfDuration(duration);

            var resultDateTime = AddDurationParts(originalDateTime, periodPartOfDuration, timePartOfDuration);
            Log.Debug(
                "Adding the duration '{0}' to '{1}' resulting in '{2}'",
                duration,
                originalDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                resultDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

            return resultDateTime;
        }

        /// <summary>
        ///     Checks if the format of the duration is valid according to http://www.w3.org/TR/xmlschema-2/#duration.
        /// </summary>
        /// <param name="duration">The duration that is to be checked.</param>
        /// <returns>
        ///     Returns true if the duration is according to the specified format.
        /// </returns>
        public static bool IsValidDurationFormat(string duration)
        {
            // Each unit letter must follow at least one digit, and a T needs at least one time
            // unit after it. So PT is rejected, while a bare P passes and adds nothing. Letter
            // order and repeated letters are not checked.
            var durationRegex = new Regex("^[P]([0-9]+[YMWD])*(T([0-9]+[HMS])+)?$");
            return !string.IsNullOrWhiteSpace(duration) && durationRegex.IsMatch(duration);
        }

        private static DateTime AddDurationParts(DateTime referenceDate, string periodPartOfDuration, string timePartOfDuration)
        {
            var resultDate = referenceDate;

            // Units are applied one after another, from years down to seconds. Months are
            // therefore added before days, which decides where a month-end date lands, because
            // DateTime.AddMonths clamps to the last day of a shorter month.
            foreach (var part in GetDurationParts(periodPartOfDuration, timePartOfDuration))
            {
                // The pattern becomes, for example, [-]?\d*(?=Y), which takes the digits just
                // before the unit's first letter. Month and Minute both use M, but they search
                // different strings. Only the first occurrence of a letter counts, so P1D2D adds
                // one day.
                var regex = new Regex("[-]?\\d*(?=X)".Replace("X", part.Item1.Substring(0, 1), StringComparison.Ordinal));
                if (regex.IsMatch(part.Item2))
                {
                    // A number too large for int fails TryParse, and only that unit is skipped.
                    if (int.TryParse(regex.Match(part.Item2).Value, out var partValue))
                    {
                        switch (part.Item1)
                        {
                            case "Year":
                                resultDate = resultDate.AddYears(partValue);
                                break;
                            case "Month":
                                resultDate = resultDate.AddMonths(partValue);
                                break;
                            case "Week":
                                resultDate = resultDate.AddDays(partValue * 7);
                                break;
                            case "Day":
                                resultDate = resultDate.AddDays(partValue);
                                break;
                            case "Hour":
                                resultDate = resultDate.AddHours(partValue);
                                break;
                            case "Minute":
                                resultDate = resultDate.AddMinutes(partValue);
                                break;
                            case "Second":
                                resultDate = resultDate.AddSeconds(partValue);
                                break;
                        }
                    }
                }
            }

            return resultDate;
        }

        private static IEnumerable<Tuple<string, string>> GetDurationParts(string periodPartOfDuration, string timePartOfDuration)
        {
            var durationParts = new List<Tuple<string, string>>();

            if (!string.IsNullOrWhiteSpace(periodPartOfDuration) && periodPartOfDuration.Length > 0)
            {
                durationParts.Add(new Tuple<string, string>("Year", periodPartOfDuration));
                durationParts.Add(new Tuple<string, string>("Month", periodPartOfDuration));
                durationParts.Add(new Tuple<string, string>("Week", periodPartOfDuration));
                durationParts.Add(new Tuple<string, string>("Day", periodPartOfDuration));
            }

            if (!string.IsNullOrWhiteSpace(timePartOfDuration) && timePartOfDuration.Length > 0)
            {
                durationParts.Add(new Tuple<string, string>("Hour", timePartOfDuration));
                durationParts.Add(new Tuple<string, string>("Minute", timePartOfDuration));
                durationParts.Add(new Tuple<string, string>("Second", timePartOfDuration));
            }

            return durationParts;
        }

        private static string GetTimePartOfDuration(string duration)
        {
            // Takes everything after the T up to the end. With no T the match fails and Value is
            // an empty string.
            var timeRegex = new Regex("(?<=T)[^T]*$");
            return timeRegex.Match(duration).Value;
        }

        private static string GetPeriodPartOfDuration(string duration)
        {
            var periodRegex = new Regex("(?<=^P)[^T]*");
            return periodRegex.Match(duration).Value;
        }
    }
}
