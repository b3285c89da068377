/*
 * Holds a pair of float bounds and parses them from text of the form min:max.
 */
using Telvonex.Core.Text;
using System.Globalization;

namespace Client.Configuration.Cameras.PtzSettings
{
    public class FloatRange
    {
        public FloatRange(float start, float end)
        {
            Start = start;
            End = end;
        }

        public float Start { get; }
        public float End { get; }

        public static FloatRange StringToRange(string range)
        {
            var parts = range.Split(':');
            // Exactly one colon is required; input such as 1:2:3 or 5 is rejected with a format
            // error.
            if (parts.Length != 2)
            {
                throw new System.FormatException("Input must be formatted 'min:max'");
            }

            // Both halves are trimmed and parsed with the invariant culture, so " -1.5 : 2e1 "
            // gives Start -1.5 and End 20 on any locale; the order of the two values is not
            // checked.
            if (float.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var min) &&
                float.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var max))
            {
                return new FloatRange(min, max);
            }

            throw new System.FormatException("Input could not be written as a float. Range: " + range);
        }
    }
}
