/*
 * Parses "min:max" text into a FloatRangeDto using the invariant culture, so the decimal separator
 * must be a dot. Example: " -1.5 : 2 " gives min -1.5 and max 2. Input such as "a:b" or "1:2:3"
 * throws FormatException.
 */
using System;
using System.Globalization;
using WindowsClientApi.VideoSourceHandling.Onvif;

namespace Client.Configuration.Cameras.PtzSettings;

public static class OnvifStringToRangeConverter
{
    public static FloatRangeDto ConvertStringToRange(string range)
    {
        var values = range.Split(':');

        if (values.Length != 2)
        {
            throw new FormatException("Input must be formatted 'min:max'");
        }

        if (float.TryParse(values[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float min) &&
            float.TryParse(values[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float max))
        {
            return new FloatRangeDto(min, max);
        }

        throw new FormatException("Input could not be written as a float. Range: " + range);
    }
}
