namespace Setup.CustomActions.Extensions
{
    public static class StringExtensions
    {
        /// <summary>Installer property values meaning yes: "1", "true" or "yes" in any case.</summary>
        public static bool IsTrue(this string value)
        {
            return value == "1"
                || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "yes", System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The text before the last separator, e.g. "5.1.2.3" and '.' give "5.1.2"; unchanged without one.</summary>
        public static string RemoveLastPart(this string value, char separator)
        {
            var index = value.LastIndexOf(separator);
            return index < 0 ? value : value.Substring(0, index);
        }
    }
}
