/*
 * Converts sample value text to a double with invariant-culture parsing, maps +Inf and -Inf to
 * infinities ignoring case, and returns NaN instead of throwing for any other text.
 */
using System;
using System.Globalization;

namespace CollectorService.Metrics;

internal class ValueParser : IValueParser
{
    public double ParseDouble(string value)
    {
        if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
        {
            return result;
        }

        if (value.Equals("+Inf", StringComparison.InvariantCultureIgnoreCase))
        {
            return double.PositiveInfinity;
        }
        if (value.Equals("-Inf", StringComparison.InvariantCultureIgnoreCase))
        {
            return double.NegativeInfinity;
        }

        return double.NaN;
    }
}
