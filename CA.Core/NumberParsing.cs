using System.Globalization;

namespace CA.Core
{
    public static class NumberParsing
    {
        /// <summary>
        /// The integer written in invariant form, or null when the text is not one.
        /// </summary>
        public static int? TryParseInt(string text)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
        }
    }
}
