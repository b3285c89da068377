using System.Globalization;

namespace CA.Core.Properties
{
    public static class ResourceStringExtensions
    {
        /// <summary>
        /// Formats a resource (UI) string with the current UI culture.
        /// </summary>
        public static string FormatUI(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentUICulture, format, args);
        }
    }
}
