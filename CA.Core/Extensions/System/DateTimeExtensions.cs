using System.Globalization;

namespace CA.Core.Extensions.System
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The time with its ticks and kind, for logs: "2020-01-01T18:37:55.1234567Z (Utc)".
        /// </summary>
        public static string ToDetailedString(this global::System.DateTime time)
        {
            return time.ToString("o", CultureInfo.InvariantCulture) + " (" + time.Kind + ")";
        }
    }
}
