/*
 * Converts strings to unsigned integers or doubles, returning 0 whenever the text cannot be
 * parsed.
 */
namespace SetupSystemRequirements
{
    static class Parse
    {
        internal static uint ToUInt(string value)
        {
            uint result;

            return uint.TryParse(value, out result) ? result : 0;
        }

        internal static double ToDouble(string value)
        {
            double result;

            return double.TryParse(value, out result) ? result : 0;
        }
    }
}
