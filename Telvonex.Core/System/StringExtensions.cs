namespace System
{
    /// <summary>
    /// String members of newer .NET that code loaded on .NET Framework also calls; on newer .NET the string's own
    /// members are taken instead.
    /// </summary>
    public static class StringExtensions
    {
        public static bool Contains(this string text, string value, StringComparison comparisonType)
        {
            return text.IndexOf(value, comparisonType) >= 0;
        }

        public static bool StartsWith(this string text, char value)
        {
            return text.Length > 0 && text[0] == value;
        }

        public static bool Contains(this string text, char value)
        {
            return text.IndexOf(value) >= 0;
        }

        public static bool Contains(this string text, char value, StringComparison comparisonType)
        {
            return text.IndexOf(value.ToString(), comparisonType) >= 0;
        }

        public static int GetHashCode(this string text, StringComparison comparisonType)
        {
            return ComparerFor(comparisonType).GetHashCode(text);
        }

        /// <summary>IndexOf(char) with a comparison (ordinal or culture, case-sensitive or not).</summary>
        public static int IndexOf(this string text, char value, StringComparison comparisonType)
        {
            return text.IndexOf(value.ToString(), comparisonType);
        }

        public static string Replace(this string text, string oldValue, string newValue, StringComparison comparisonType)
        {
            var builder = new Text.StringBuilder();
            var start = 0;
            int index;
            while (oldValue.Length > 0 && (index = text.IndexOf(oldValue, start, comparisonType)) >= 0)
            {
                builder.Append(text, start, index - start).Append(newValue);
                start = index + oldValue.Length;
            }

            return builder.Append(text, start, text.Length - start).ToString();
        }

        private static StringComparer ComparerFor(StringComparison comparisonType)
        {
            switch (comparisonType)
            {
                case StringComparison.CurrentCulture: return StringComparer.CurrentCulture;
                case StringComparison.CurrentCultureIgnoreCase: return StringComparer.CurrentCultureIgnoreCase;
                case StringComparison.InvariantCulture: return StringComparer.InvariantCulture;
                case StringComparison.InvariantCultureIgnoreCase: return StringComparer.InvariantCultureIgnoreCase;
                case StringComparison.OrdinalIgnoreCase: return StringComparer.OrdinalIgnoreCase;
                default: return StringComparer.Ordinal;
            }
        }
    }
}
